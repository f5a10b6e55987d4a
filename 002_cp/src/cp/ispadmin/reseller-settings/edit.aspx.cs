/*
 * Lets an ISP admin view and change the "alerts" value stored in the organizational unit config
 * under "Settings" and "None". RenderForm builds an editable SettingsForm wired to
 * Form_Action_Handler. On the first request Page_Load fills the form from the engine, or with an
 * empty value when reading fails. A save writes the form back and then returns to overview.aspx.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using LanmeFen;
using LanmeFen.DataUtil;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP.Lib;
using Minonex.CP.ispadmin.summary;

namespace Minonex.CP.ispadmin.resellersettings
{
	public class EditSettings : ISPAdminPage
	{
		SettingsForm settings;
		EDictionary config;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack) 
			{
				EnsureChildControls();
				config = GetSettings();
				// GetSettings returns null after reporting an error, and in that case the field is
				// loaded blank.
				if(config != null)
				{
					settings.LoadForm(config);
				}
				else
				{
					settings.LoadForm();
				}
			}
		}


		public override void RenderForm()
		{
			Html html = new Html();

			settings = new SettingsForm();
			settings.Title = "Edit Alerts";
			settings.Command +=new CommandEventHandler(Form_Action_Handler);
			settings.Mode=FormTableMode.Edit;
			HelpId = "changing_sdm_settings";
			
			html += settings;
			SetHtml(html);
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			#region Cancel
			if(e.CommandName == "cancel")
			{
				Response.Redirect("overview.aspx");
				return;
			}
			#endregion
			#region Save
			else if(e.CommandName == "save")
			{
				// Only a valid form is written back and followed by the redirect; an invalid one
				// leaves the page as it is.
				if(Page.IsValid) 
				{

					UpdateSettings();
					Response.Redirect("overview.aspx");
				}
			}
			#endregion
		}


		/// <summary>
		/// Handles the logic needed to update the settings
		/// </summary>
		private void UpdateSettings()
		{
			try
			{
				// The form's properties as a whole become the stored config.
				EDictionary config = new EDictionary
					(settings.GetFormProperties());
				
				IProvEngineConn renameEngineConn = ConnectionManager.CurrentProvEngine();
				renameEngineConn.SetOUConfig("Settings", "None", config);
			}
			catch(Exception e)
			{
				SetErrorMessage(_("MSGID_546"), e);
			}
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
	
	public class SettingsForm : FormTable
	{
		protected override void OnInit(EventArgs e) 
		{
			TextBoxRow tb = new TextBoxRow
				("alerts", _("MSGID_1111"), FormTableFlags.Required);
			tb.EmbeddedHelpMsg=_("MSGID_15EA4985");
			// HTML encoding is off so that the "<br>" tags LoadForm inserts in view mode render as
			// line breaks.
			tb.EncodeHtml = false;
			Rows.Add(tb);
		}

		public void LoadForm()
		{
			Hashtable h = new Hashtable();
			h.Add("alerts", "");
			SetFormProperties(h);
		}

		public void LoadForm(EDictionary data)
		{
			Hashtable h = new Hashtable();
			// A config without "alerts" sets no properties, which leaves the field as it was.
			if(data.ContainsKey("alerts"))
			{
				if(Mode == FormTableMode.View)
				{
					string alerts = data["alerts"].ToString();
					// In view mode each semicolon-separated entry is shown on its own line, so
					// "a;b" becomes "a<br>b".
					alerts = alerts.Replace(";","<br>");
					h.Add("alerts", alerts);
				}
				else
				{
					h.Add("alerts", data["alerts"]);
				}
				
			}
			
			SetFormProperties(h);
		}
	}
}
