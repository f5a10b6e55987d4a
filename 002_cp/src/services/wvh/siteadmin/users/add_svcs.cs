/*
 * Runs the wizard step that adds services to the selected user. RenderCanvas builds a UserWizard
 * for this site and user, and sends both cancel and done back to the user's overview. When the
 * wizard submits, the chosen services are added through an asynchronous provisioning operation.
 * The browser is then sent to that operation's status page.
 */
namespace Minonex.CP.siteadmin.users
{
	using System;

    using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
    
    using Minonex.CP.Lib;
    using Minonex.CP.siteadmin.services;
	
	public class add_svcs : UserPage
	{
		private UserWizard _wizard = null;
        override protected void RenderCanvas()
        {
            string dest_url = String.Format("overview.aspx?userid={0}",UserID);
			HelpId = "add_user_step4";
    	    Html html = new Html();
	        _wizard = new UserWizard(SiteName, UserID);		
		    _wizard.Title = _("MSGID_799");
		    _wizard.Submit += new EventHandler(WizardSubmit);
			_wizard.CancelUrl = dest_url;
			_wizard.DoneUrl = dest_url;
		    html += _wizard;
		    
		    SetHtml(html);
		   }
    
		private void WizardSubmit(object sender, EventArgs e) 
		{
        try 
        {
            // The call returns an operation identifier that the status page uses to track the
            // asynchronous request, with list.aspx as its next page.
            string op = ProvEngine.AsyncUserAddServices(UserInfo.User.UserID, _wizard.UserInfo.Services);
			ISPAdminGlobals.RedirectToAsyncStatusPage(op, "list.aspx");
        }
		catch (Exception error) 
		{
			SetErrorMessage(_("MSGID_210"), error);
			// The error message is set before the exception is rethrown to the caller.
			throw;
		}
	}

	}
}
