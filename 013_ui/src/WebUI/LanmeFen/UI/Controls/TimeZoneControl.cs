using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace LanmeFen.UI.Controls {
	/// <summary>
	/// 
	/// This is a hidden control which contains the timezone offset 
	/// value. This offset value (Number of minutes by which the 
	/// timezone is away from GMT) is calculated from the browser 
	/// and inserted in the html field before it is posted back.
	/// Usually, this control should be the last control on the form.
	/// (Placing it at the end of the form makes it a bit neater)
	/// 
	/// </summary>
	public class TimeZoneControl : HtmlInputHidden {
		public TimeZoneControl() {
			//Default value for this case is 0
			Value = "0";
		}

		// Register the JavaScript function when the control is about to be rendered
		protected override void OnPreRender(EventArgs e) {
			registerScript();
			base.OnPreRender(e);
		}

		protected void registerScript() {
			StringBuilder buffer = new StringBuilder();

			buffer.Append("<script language=\"javascript\">\n"); 
			buffer.Append("<!--\n"); 
			buffer.Append(String.Format("document.all['{0}'].value = (new Date()).getTimezoneOffset();\n", ClientID));
			buffer.Append("// -->\n"); 
			buffer.Append("</script>\n");

			if (Page != null && ! Page.ClientScript.IsStartupScriptRegistered("timezone"))
				Page.ClientScript.RegisterStartupScript(GetType(), "timezone", buffer.ToString());
		}
	}
}
