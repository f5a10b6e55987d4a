/*
 * Shows and edits server-wide FrontPage settings. RenderForm builds the edit form and routes its
 * commands to Form_Action_Handler. On the first request, Page_Load fills the form from
 * SCIBackend.Config. On save, EditFrontPageProperties writes four flags back and saves. Errors are
 * shown as localized text on the form.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using LanmeFen.WVH;
using Minonex.CP.ispadmin; 

namespace Minonex.Services.FrontPage
{
	public class FrontPageISPConfigure : FrontPageISPAdminPage
	{
		private FrontPageISPConfigureForm mFPConfig;
		private EDictionary md = null;
		
		public FrontPageISPConfigure()
		{
			mFPConfig = null;
		}

		private void Page_Load(object sender, EventArgs e)
		{           
			// Only the first request loads stored values; on a postback the controls keep what the
			// user submitted.
			if (! Page.IsPostBack)  // First time
			{
				// mFPConfig is null until RenderForm creates it, so child controls are built
				// before the form is filled.
				EnsureChildControls();
				try
				{
					FrontPageSCIConfig Data = SCIBackend.Config;
					mFPConfig.LoadForm(Data);
				}
				catch (Exception ex)
				{
					// A failed load keeps the page up and shows the localized exception text in
					// the form.
					mFPConfig.SetErrorMessage(String.Format(_("MSGID_651"), 
											LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex)));
				}
			}
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			// "cancel" leaves without saving, "save" acts only when the page validators pass, and
			// any other command does nothing.
			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect("../../svc-comp-inst/shortcuts.aspx");
					break;
				case "save":
					if (Page.IsValid)
					{
						try
						{
							EditFrontPageProperties();
							if ((int)md["ErrorCode"] != 0)
								mFPConfig.SetErrorMessage((string)md["ErrorCode"]);
							Context.Response.Redirect("overviewFPSE.aspx");
						}
						catch (Exception ex)
						{
							mFPConfig.SetErrorMessage(String.Format(_("MSGID_651"), 
												LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex)));
						}
					}
					break;
			}
		}
		private void EditFrontPageProperties()
		{
			// Convert.ToBoolean accepts a boolean or strings such as "True", so each form value
			// becomes a flag.
			EDictionary Data = new EDictionary(mFPConfig.GetFormProperties());
			Hashtable t = (Hashtable) Data;
			SCIBackend.Config.NoIndexServer = Convert.ToBoolean(Data["NoIndexServer"]);
			SCIBackend.Config.RestrictWindowsAccountVisibility = Convert.ToBoolean(Data["RestrictWindowsAccountVisibility"]);
			SCIBackend.Config.ListSystemDSNs = Convert.ToBoolean(Data["ListSystemDSNs"]);
			SCIBackend.Config.NoExecutableCgiUpload = Convert.ToBoolean(Data["NoExecutableCgiUpload"]);			
			// All four flags are set on the config before this single save writes them.
			SCIBackend.SaveConfigChanges();
			Response.Redirect("overviewFPSE.aspx"); 
		}


		public override void RenderForm()
		{
			SetDiveInToolbar(new FrontPageISPSingularToolbar((string)Session["SelectedSite"]));

			Html html = new Html();
			mFPConfig = new FrontPageISPConfigureForm();
			mFPConfig.Title = _("MSGID_WVH_1244A2E5");
			HelpId = "wvh_frontpage_changing_global_settings";
			mFPConfig.Mode = FormTableMode.Edit;			
			// Hooks the form's buttons to this page's handler each time the form is built.
			mFPConfig.Command += new CommandEventHandler(this.Form_Action_Handler);
			html += mFPConfig;
			SetHtml(html);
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
			ID = "FrontPageConfigure";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
