using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using Minonex.CP.Lib.Pages;
using Minonex.CP;


namespace Minonex.CP.siteadmin.exportimport
{
	/// <summary>
	/// Edits the export/import settings kept per login in LoginLevelData under
	/// "ExportSettingsUser", then returns to the import or export list, depending on the "option"
	/// query value.
	/// </summary>
	public class Settings : SiteAdminPage
	{
		private string option="";
		private SettingsForm m_settings_form;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (Request.QueryString["option"] != null)
			{
				option = Request.QueryString["option"].ToString();
			}
			// Stored values load only on the first request, so a postback keeps what the user
			// typed.
			if (!this.Page.IsPostBack)
			{
				EnsureChildControls();
				// m_settings_form is only created in RenderForm; if it has not run yet, loading is
				// skipped.
				if (m_settings_form != null)
					m_settings_form.LoadForm ();
			}

		}

		public override void RenderForm ()
		{
			// SettingsForm form
			m_settings_form = new SettingsForm ();
			m_settings_form.option = option;
			m_settings_form.Mode = FormTableMode.Edit;
			m_settings_form.Command += new CommandEventHandler(FormTable_Command);
			Html ctlHtml = new Html();
			if (Globals.IsAppliance)
				HelpId = "configuring_the_export_import_settings";

			ctlHtml += m_settings_form;
			
			//set the html after it is prepared.
			SetHtml (ctlHtml);
		}
		/// <summary>
		/// Save and cancel both redirect, and so does any other command. Only "save" stores the
		/// form.
		/// </summary>
		private void FormTable_Command (Object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "save":
					if (m_settings_form != null)
						m_settings_form.GetData ();
					break;
				case "cancel":
					break;
			}
			// Only the exact value "import" returns to the import list; any other or missing
			// option goes to the export list.
			if (option == "import")
			{
				Response.Redirect ("importuserlist.aspx");				
				return;
			}
			Response.Redirect ("exportuserlist.aspx");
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "Settings";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}

	/// <summary>
	/// The row names Location, Description and BackupType are the hashtable keys that LoadForm
	/// seeds and the import page reads.
	/// </summary>
	internal class SettingsForm : FormTable
	{

		public string option;
		
		
		protected override void OnInit (EventArgs e)
		{
			// Title
			Title = _("MSGID_25F31768");    // "Export-Import Settings";

			TextBoxRow Location = new TextBoxRow("Location", _("MSGID_1D3342B9"));   // "Backup Location";
			Location.EmbeddedHelpMsg = _("MSGID_86CF16D");     // "If left blank, then the  values will be from the System Backup Location";
			Rows.Add(Location);
			
			TextBoxRow Description = new TextBoxRow("Description", _("MSGID_535"));  // "Description";
			Rows.Add(Description);

			RadioButtonsRow BackupType = new RadioButtonsRow ("BackupType", _("MSGID_3ACAA372"));   // "Settings before exporting organization";
			BackupType.AddItem ("ConfigOnly", _("MSGID_E012051"));    //"Backup Settings only (no data)";
			BackupType.AddItem("ConfigAndData", _("MSGID_1D8F762A"));   // "Backup Settings and data of each service";
			// Index 1 is "ConfigAndData", the same default LoadForm seeds.
			BackupType.Items[1].Selected = true;
			Rows.Add (BackupType);


		}


		/// <summary>
		/// With no stored settings, the defaults are shown and also stored, so the import page
		/// finds a hashtable even if Save is never pressed.
		/// </summary>
		public void LoadForm ()
		{
			object obj = null;
			obj = Globals.LoginLevelData["ExportSettingsUser"];

			if (obj != null)
			{
				// The cast throws if something other than a Hashtable is stored under this key.
				Hashtable ht = (Hashtable)Globals.LoginLevelData["ExportSettingsUser"];
				SetFormProperties (ht);
			}
			else
			{
				Hashtable ht = new Hashtable();
				ht.Add ("Location", "");
				ht.Add ("Description", "");
				ht.Add ("BackupType", "ConfigAndData");
				SetFormProperties (ht);
				Globals.LoginLevelData["ExportSettingsUser"] = ht;
			}
		}

		/// <summary>
		/// Replaces the stored settings with the current form values; later imports use these.
		/// </summary>
		public Hashtable GetData ()
		{
			Hashtable ht = (Hashtable)GetFormProperties ();
			Globals.LoginLevelData["ExportSettingsUser"] = ht;
			return ht;
		}

	}
}
