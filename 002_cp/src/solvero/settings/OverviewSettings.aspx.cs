using System;
using System.Web.UI.WebControls;

namespace Minonex.CP.ispadmin.settings
{
	using Minonex.CP.Lib;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;
	using Minonex.WVH;

	public class OverviewSettings : ISPAdminPage
	{
		private SettingsForm settings;
		private EDictionary config;

		// Initialization.
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				EnsureChildControls();
				if (config != null)
				{
					settings.LoadForm(config);
				}
				else
				{
					settings.LoadForm();
				}
			}
		}

		// Render the form for display.
		public override void RenderForm()
		{
			Html          html       = new Html();

			settings         = new SettingsForm();
			settings.Title   = "Settings";

			this.HelpId = "platform_settings";

			settings.Command += new CommandEventHandler(Form_Action_Handler);
			settings.Mode    = FormTableMode.View;
			settings.Cancel  = false;

			config = GetSettings();

			html    += settings;

			SetHtml(html);
		}

		//Responds to EditForm commands.
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "edit":
					Response.Redirect("edit.aspx");
					break;
			}
		}

		//Retrieve Settings
		private EDictionary GetSettings()
		{
			EDictionary config = null;

			try
			{
				IProvEngineConn pe = Minonex.CP.ConnectionManager.CurrentProvEngine();
				config = pe.GetGlobalConfig("Settings", "None");
			}
			catch (Exception e)
			{
				SetErrorMessage(_("MSGID_360"), e);
			}

			return config;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
