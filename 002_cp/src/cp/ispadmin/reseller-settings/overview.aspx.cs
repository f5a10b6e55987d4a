/*
 * Shows the stored alerts setting read-only and sends the edit command to edit.aspx. RenderForm
 * creates the view-mode form and reads the config. On the first request Page_Load fills the form
 * from that config, or with a blank value when none was read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.resellersettings
{
	public class OverviewSettings : ISPAdminPage
	{

		SettingsForm settings;
		EDictionary config;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack) 
			{
				EnsureChildControls();
				// config is assigned only in RenderForm. While it is null, including after a
				// failed read, the blank form is loaded.
				if(config != null) {
					settings.LoadForm(config);
				} else {
					settings.LoadForm();
				}
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();


			settings = new SettingsForm();
			settings.Title = _("MSGID_57");
			HelpId = "settings";
			settings.Command +=new CommandEventHandler(Form_Action_Handler);
			// View mode makes LoadForm show each semicolon-separated alert on its own line.
			settings.Mode=FormTableMode.View;

			settings.Cancel = false;
			config = GetSettings();
			
			html += settings;
			SetHtml(html);
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			#region Edit
			if(e.CommandName == "edit")
			{
				Response.Redirect("edit.aspx");
				return;
			}
			#endregion
		}


		/// <summary>
		/// Handles the logic needed to get the settings.
		/// </summary>
		private EDictionary GetSettings()
		{
			EDictionary config = null;

			try
			{
				IProvEngineConn renameEngineConn = ConnectionManager.CurrentProvEngine();
				config = renameEngineConn.GetOUConfig("Settings", "None");
			}
			catch(Exception e)
			{
				SetErrorMessage(_("MSGID_360"), e);
			}
			return config;
		}


		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
		{	
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion

	}
}
