/*
 * Page for changing an existing user template. It builds a UserTemplateWizard for the site and the
 * template's PlanID, and on Submit saves the edited plan info through the provisioning engine,
 * setting an error message and rethrowing if that fails.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Wizard;

using Minonex.WVH;
using Minonex.CP;
using Minonex.Warnings;


namespace Minonex.CP.siteadmin.usertemplates
{
	public class edit_user_template : UserTemplatePage 
	{
		
		private UserTemplateWizard _wizard = null;
		
		protected override void RenderCanvas () 
		{			
			HelpId = "changing_user_templates";
	
			LanmeFen.UI.Html html = new LanmeFen.UI.Html ();
			_wizard = new UserTemplateWizard (SiteName, PlanID);
			_wizard.Submit += new EventHandler (WizardSubmit);
			_wizard.CancelUrl = "list_user_templates.aspx";
			_wizard.DoneUrl = "list_user_templates.aspx";
			
			html += _wizard;
			SetHtml (html);					
		}
		private void WizardSubmit (object sender, System.EventArgs e)
		{
			try 
			{
				// The as-cast passes null if PlanInfo is not a UserPlanInfo.
				ProvEngine.SetUserTemplateInfo (_wizard.PlanInfo as UserPlanInfo);				
			} 
			catch (Exception exception) 
			{
				SetErrorMessage (_("MSGID_882"), exception);
				throw;
			}
		}
	}
}
