/*
 * Read-only ISP-admin page for the same four FrontPage switches. RenderForm builds a view-mode
 * form without buttons, and Page_Load fills it from SCIBackend.Config on the first request. The
 * form's edit command sends the user to configureFPSE.aspx.
 */
using System;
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
	public class FrontPageISPOverview : FrontPageISPAdminPage
	{
		private FrontPageISPOverviewForm mFPOverview;		
		
		public FrontPageISPOverview()
		{
			mFPOverview = null;
		}

		private void Page_Load(object sender, EventArgs e)
		{
			if (! Page.IsPostBack)  // First time
			{
				EnsureChildControls();
				
				// Reading Config inside the try means a missing configuration is shown as an error
				// row on the form instead of leaving the page as an unhandled exception.
				try
				{
					FrontPageSCIConfig Data = SCIBackend.Config;
					mFPOverview.LoadForm(Data);
				}
				catch (Exception ex)
				{
					mFPOverview.SetErrorMessage(String.Format(_("MSGID_651"), 
											LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex)));
				}
			}
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				// Both commands only redirect; this page never writes Config.
				case "cancel":
					Response.Redirect("../../svc-comp-inst/shortcuts.aspx");
					break;
				case "edit":                    
					Response.Redirect("configureFPSE.aspx");
					break;
			}
		}
		
		public override void RenderForm()
		{
			SetDiveInToolbar(new FrontPageISPSingularToolbar((string)Session["SelectedSite"]));

			Html html = new Html();
			mFPOverview = new FrontPageISPOverviewForm();
			// Commands stay hidden here, and the form's OnInit also clears HasButtons whenever
			// Mode is View.
			mFPOverview.HasButtons = false;
			mFPOverview.Title = _("MSGID_WVH_B331398");
			mFPOverview.Mode = FormTableMode.View;
			HelpId = "wvh_frontpage_overview_global_settings";
			mFPOverview.Command += new CommandEventHandler(this.Form_Action_Handler);
			html += mFPOverview;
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
			ID = "FrontPageOverview";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
