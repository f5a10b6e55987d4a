/*
 * Shows a localized message in bold red and removes the FMWebError entry from the session when the
 * page loads.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;



namespace Minonex.Services.FileManager
{
	public class Timeout : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Message;

		public static string _(String str)
		{
			return (LanmeFen.UI.I18N.GlobalStrings.GetString(str));
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			Message.Text =_("MSGID_WVH_22757CC8");
			Message.Font.Bold = true;
			Message.ForeColor = System.Drawing.Color.Red;
			// The toolbar's Page_Load clears the same session key.
			this.Context.Session.Remove("FMWebError");
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
