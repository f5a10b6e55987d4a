/*
 * Static helpers create ASP.NET text boxes and buttons with an ID and caption already set, and
 * queue a browser script that moves keyboard focus to a given control once the page loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace LanmeFen.UI
{
	public class FormFunctions
	{
		public static TextBox FormTextBox(string id)
		{
			return FormTextBox(id, "");
		}
		
		public static TextBox FormTextBox(string id, string text)
		{
			TextBox c = new TextBox();
			
			if (c == null) {
				return null;
			}
			
			c.ID = id;
			c.Text = text;
			return c;
		}

		public static Button FormButton(string id, string text)
		{
			Button c = new Button();

			if (c == null) {
				return null;
			}
			
			c.ID = id;
			c.Text = text;
			c.Width = 75;
			// CommandName is the same as the ID, so one shared command handler can tell these
			// buttons apart by their IDs.
			c.CommandName = id;
			return c;
		}
		
		// en: Set focus on the given control
		public static void SetFocus(System.Web.UI.Control c)
		{
			String key = "SetCursor";
			
			if (c.Page.ClientScript.IsStartupScriptRegistered(key)) {
				return;
			}

/* en: this script checks that browser undestands this operator, otherwise no JS error will raise */
			String script =
"<SCRIPT language='javascript'>try{document.getElementById('" +
			 c.ClientID + "').focus();}catch(e) {}</SCRIPT>";
			// The script uses ClientID, the id rendered into the HTML, because getElementById runs
			// in the browser, where server IDs don't exist.
			c.Page.ClientScript.RegisterStartupScript(c.Page.GetType(), key, script);
		}
	}
}
