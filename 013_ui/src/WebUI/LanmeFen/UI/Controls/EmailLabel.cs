using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.Controls {
	/// <summary>
	///		Extended webcontrol that has a capability to build the MailTo contents.</summary>
	///		
	public class EmailLabel : Label {

		public EmailLabel() {}

		public EmailLabel(string text) : this() {
			Text = text;
		}

		protected override void RenderContents(HtmlTextWriter writer){
			string oldContents = Text;
			Text = HttpUtility.HtmlEncode(Text);
			Text = "<a href=\"mailto:" + Text + "\"><u>" + Text + "</u></a>";
			base.RenderContents(writer);
			Text = oldContents;
		}
	}
}
