/*
 * Page with a wizard in add mode for creating a new reseller plan; cancelling or finishing returns
 * the user to the plan list. When the wizard submits, the collected plan is added through the
 * provisioning engine.
 */
namespace Minonex.CP.ispadmin.reseller_plans
{
	using System;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;

	[SecRoleAccess(SecondaryLoginRole.Operations)]
	public class add_user_template : ISPAdminPage
	{
	    /// <summary>
	    /// Kept so WizardSubmit can read the plan the user built.
	    /// </summary>
	    private ResellerTemplateWizard _wizard = null;
	
	    public override void RenderForm ()
	    {
	        HelpId = "add_reseller_plan";
	        Html html = new Html ();
	
	        _wizard = new ResellerTemplateWizard ();
	        _wizard.Submit += new System.EventHandler (WizardSubmit);
	        _wizard.CancelUrl = "list.aspx";
	        _wizard.DoneUrl = "list.aspx";
	
	        html += _wizard;
	
	        SetHtml (html);
	    }
	
	    private void WizardSubmit (object sender, System.EventArgs e)
	    {
	        try {
	            // The as cast yields null if the wizard's plan is not a ResellerPlanInfo.
	            ProvEngine.AddResellerTemplate (_wizard.PlanInfo as Minonex.WVH.ResellerPlanInfo);
	        }
	        catch (System.Exception ex) {
	            SetErrorMessage (_ ("Error adding plan"), ex);
	            // The error is shown and then rethrown, so the failure still reaches the code that
	            // raised Submit.
	            throw;
	        }
	    }
	}
}
