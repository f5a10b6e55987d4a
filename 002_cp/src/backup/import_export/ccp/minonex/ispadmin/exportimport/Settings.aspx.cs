/*
 * Edits the export/import settings kept per login in Globals.LoginLevelData under
 * "ExportSettingsSite". Page_Load reads the "option" query value, and on the first request it
 * fills the SettingsForm either from the stored table or from defaults. Saving writes the form
 * values back to that same entry, where the import list page reads them. Both save and cancel then
 * redirect to the import or export list, depending on the option.
 */
namespace Minonex.CP.ispadmin.exportimport
{
	using System;
	using Minonex.WVH;
	using Minonex;
	using System.Collections;
	using Minonex.CP.Lib;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.Web;
	using System.Web.UI.WebControls;

	/// <summary>
	/// Summary description for Settings.
	/// </summary>
	public class Settings : ISPAdminPage
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// When the query has no option, it stays "", which sends the user to the export list
			// afterwards.
			if(Request.QueryString["option"] != null)
				option = Request.QueryString["option"].ToString();
			// Values are loaded only on the first request, so on a postback the values the user
			// posted are not overwritten.
			if (!Page.IsPostBack)
			{
				EnsureChildControls();
				// m_settings_form is only assigned in RenderForm, so this check skips loading if
				// RenderForm has not run.
				if (m_settings_form != null)
					m_settings_form.LoadForm();
			}
		}
	    
		private SettingsForm m_settings_form;
		public override void RenderForm()
		{
			m_settings_form	= new SettingsForm();
			m_settings_form.option = this.option;
			m_settings_form.Mode = FormTableMode.Edit;
			m_settings_form.Command += new CommandEventHandler(this.FormTable_Command);
			Html html = new Html();

			if (Globals.IsAppliance)
				this.HelpId = "configuring_the_export_import_settings";

			html	+= m_settings_form;
			SetHtml(html);
		}

		private void FormTable_Command(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					break;
				case "save":
					// GetData replaces the stored settings table with the current form values.
					m_settings_form.GetData();
					break;
			}
			// Any option other than "import", including an empty one, redirects to
			// exportorglist.aspx.
			if(option == "import")
				Response.Redirect("importorglist.aspx");
			else
				Response.Redirect("exportorglist.aspx");
		}
		
		protected override void OnInit(EventArgs e)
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
			this.ID = "Settings";
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private string option = "";
	}

	internal class SettingsForm : FormTable
	{
		public string option;
		
		/// <summary>
		/// This method sets up the all elements in the UI before loading the ViewState or
		/// before handling the POST data. 
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			Title = _("MSGID_25F31768");

			// Row names are the hashtable keys that LoadForm, GetData and the import page use.
			TextBoxRow Location = new TextBoxRow("Location", _("MSGID_1D3342B9"));
			Location.EmbeddedHelpMsg = _("MSGID_133DC3DD");
			Rows.Add(Location);

			TextBoxRow Description = new TextBoxRow("Description", _("MSGID_535"));
			Rows.Add(Description);

			RadioButtonsRow backup = new RadioButtonsRow("BackupType", _("MSGID_28C7A90F"));
			backup.AddItem("ConfigOnly", _("MSGID_E012051"));
			backup.AddItem("ConfigAndData", _("MSGID_1D8F762A"));
			// ConfigAndData is preselected, which matches the default in LoadForm.
			backup.Items[1].Selected = true;
			Rows.Add(backup);

			RadioButtonsRow users = new RadioButtonsRow("UserOption", _("MSGID_126C37A"));

			users.AddItem("AllUsers", _("MSGID_351BE9A0"));
			users.AddItem("AdminOnly", _("MSGID_15ED14C6"));
			Rows.Add(users);
		}

		public void LoadForm()
		{
			object oSettings =
				Globals.LoginLevelData["ExportSettingsSite"];
			if (oSettings != null)
			{
				Hashtable htSettings = (Hashtable)
					Globals.LoginLevelData["ExportSettingsSite"];

				SetFormProperties(htSettings);
			}
			else
			{
				Hashtable htSettings = new Hashtable();
				htSettings.Add("Location",			"");
				htSettings.Add("Description",		"");
				htSettings.Add("BackupType",		"ConfigAndData");
				htSettings.Add("UserOption",		"AdminOnly");

				SetFormProperties(htSettings);

				// The defaults are stored at once, so pages that read the settings find a table
				// even before the user saves.
				Globals.LoginLevelData["ExportSettingsSite"]	= htSettings;
			}
		}

		public Hashtable GetData()
		{
			Hashtable htSettings = (Hashtable) GetFormProperties();
			Globals.LoginLevelData["ExportSettingsSite"]			= htSettings;
			return htSettings;
		}
	}
}
