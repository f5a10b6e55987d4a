/*
 * Hosts a user wizard that collects the new user's details and hands them to the provisioning
 * engine as an asynchronous add, showing the status page for that job; cancel and done both go to
 * the user list.
 */
#region ***CLSCompliance*** - This attribute is set in the cs file
[assembly: System.CLSCompliant(true)]
#endregion

namespace Minonex.CP.siteadmin.users
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using LanmeFen.UI;
    using Minonex.WVH;
    using Minonex.CP.Lib;

    /// <summary>
    /// This is a page to add a user
    /// </summary>
    public class add_user: SiteAdminPage
	{
		private UserWizard _wizard = null;

		public override void RenderForm()
		{
			HelpId = "add_user_step1";
			Html canvas = new Html();
			
			_wizard = new UserWizard(SiteName);
			_wizard.Title = _("MSGID_164");

			_wizard.Submit += new EventHandler(WizardSubmit);
			_wizard.CancelUrl = "list.aspx";
			_wizard.DoneUrl = "list.aspx";

			canvas += _wizard;
			
			SetHtml(canvas);
		}

		void WizardSubmit(object sender, EventArgs e)
		{
			try 
			{
				// The add runs asynchronously; the returned token identifies the job on the status
				// page, which then returns to the list.
				string token = ProvEngine.AsyncAddUser(_wizard.UserInfo);
				ISPAdminGlobals.RedirectToAsyncStatusPage(token, "list.aspx");
			}
			catch (Exception ex)
			{
				SetErrorMessage(_("MSGID_1053"), ex);
				// The error is set for display and then rethrown, so the caller still sees the
				// failure.
				throw;
			}
		}
	}
}
