/*
 * Hosts the add-organization wizard for resellers. On submit, it starts the site creation
 * asynchronously and sends the browser to the status page for that job.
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
	public class AddOrganizationPage : ISPAdminPage
	{
		private OrgWizard _wizard = null;

		public override void RenderForm()
		{
			this.HelpId = "add_organization";

			Html html = new Html();
		
			this._wizard = new OrgWizard();
			this._wizard.Title = this._("MSGID_881");
			this._wizard.Submit += new EventHandler(this.WizardSubmit);
			this._wizard.CancelUrl = "list.aspx";
			this._wizard.DoneUrl = "list.aspx";
			
			html += this._wizard;
			
			this.SetHtml(html);
		}
		
		private void WizardSubmit(object sender, EventArgs e)
		{
			try
			{
				UserData admin = this._wizard.AdminData;
				SiteInfo siteInfo = this._wizard.SiteInfo;
				// The guid returned for the queued addition is passed to the status page together
				// with the return url.
				string guid = this.ProvEngine.AsyncAddSite(siteInfo, admin);

				ISPAdminGlobals.RedirectToAsyncStatusPage(guid, "list.aspx");
			}
			catch (System.Threading.ThreadAbortException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				SetErrorMessage(this._("MSGID_627"), ex);
				throw;
			}
		}
			
	}
}
