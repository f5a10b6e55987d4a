/*
 * A Label that HTML-encodes its Text only while rendering. It swaps the encoded value in and
 * restores the raw one afterward, so callers reading Text see their original string.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.Controls {
	/// <summary>
	///		Extended webcontrol that has a capability to HtmlEncode contents.</summary>
	///		
	public class EncLabel : Label {

		public EncLabel() {}

		public EncLabel(string text) : this() {
			Text = text;
		}

		public EncLabel(string text, string cssclass) : this(text) {
			CssClass=cssclass;
		}

		protected override void RenderContents(HtmlTextWriter writer) {
			string oldContents = Text;
			Text = HttpUtility.HtmlEncode(Text);
			base.RenderContents(writer);
			Text = oldContents;
		}
	}
}
