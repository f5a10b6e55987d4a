/*
 * Runs the wizard that adds services to the organization held in LoginLevelData["orgID"], then
 * queues the change asynchronously and redirects to its status page, which returns to
 * service_list.aspx.
 */
using System;
using Minonex;
using Minonex.HTTP;
using Minonex.WLM;
using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;
using Minonex.CP.Lib.ControlPanel;
using Minonex.CP.Lib.ControlPanel.HTML;
using Minonex.CP.Lib.ControlPanel.Controls;

namespace Minonex.CP.ispadmin.sites
{
	[SecRoleAccess(SecondaryLoginRole.Reseller)]
	public class AddServicePage : ISPAdminPage
	{
		private SvcWizard _wizard = null;

		public override void RenderForm()
		{
			this.HelpId = "selling_services_to_an_organization";

			Html html = new Html();
			// The org id comes from the OUKey in login-level data. An id below 1 records an error
			// message, and the wizard is still built with that id.
			int OrgID = ((OUKey)Globals.LoginLevelData["orgID"]).ID;
			if (OrgID < 1)
			{
				InvalidRangeException e = new InvalidRangeException();
				this.SetErrorMessage(@"Cannot retrieve Organization information", e);
			}
			
			this._wizard = new SvcWizard(OrgID);
			this._wizard.Title = this._("MSGID_298");
			this._wizard.Submit += new EventHandler(this.WizardSubmit);
			this._wizard.CancelUrl = "service_list.aspx";
			this._wizard.DoneUrl = "service_list.aspx";
			html += this._wizard;
			
			this.SetHtml(html);
		}
		
		private void WizardSubmit(object sender, EventArgs e)
		{
			try
			{
				SiteInfo siteInfo = this._wizard.SiteInfo;
				// Only the site's OUID and its service list from the wizard are sent to the
				// provisioning engine.
				string guid = this.ProvEngine.AsyncSiteAddServices(siteInfo.Site.OUID, siteInfo.Services);
				ISPAdminGlobals.RedirectToAsyncStatusPage(guid, "service_list.aspx");
			}
			catch (System.Threading.ThreadAbortException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				SetErrorMessage(this._("MSGID_175"), ex);
				throw;
			}
		}
			
	}
}
