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

	public class EditSettings : ISPAdminPage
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

			this.HelpId = "changing_platform_settings";

			settings.Command += new CommandEventHandler(Form_Action_Handler);
			settings.Mode    = FormTableMode.Edit;

			config = GetSettings();

			html    += settings;

			SetHtml(html);
		}

		//Responds to EditForm commands.
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect("overview.aspx");
					break;
				case "save":
					if (this.Page.IsValid)
						UpdateSettings();
					break;
			}
		}

		//Updates the settings from the form.
		private void UpdateSettings()
		{
			EDictionary data = new EDictionary(settings.GetFormProperties());

			try
			{
				IProvEngineConn conn = ConnectionManager.CurrentProvEngine();

				conn.SetGlobalConfig("Settings", "None", data);

				// On success go back to the overview.
				Response.Redirect("overview.aspx", false);
			}
			catch (Exception e)
			{
				SetErrorMessage(_("MSGID_546"), e);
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
