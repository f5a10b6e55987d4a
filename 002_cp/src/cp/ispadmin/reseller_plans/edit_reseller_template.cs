/*
 * Page with a wizard in edit mode for changing the reseller plan whose ID the base page read;
 * afterwards the user returns to the plan list. On submit the edited plan is saved through the
 * provisioning engine, and any error is shown and rethrown.
 */
namespace Minonex.CP.ispadmin.reseller_plans
{
	using System;
	using LanmeFen.UI;
	using Minonex.WVH;
	using Minonex.CP.Lib;

	[SecRoleAccess(SecondaryLoginRole.Operations)]
	public class edit_reseller_template : ResellerTemplatePage
	{
	    private ResellerTemplateWizard _wizard = null;
	
	    protected override void RenderCanvas ()
	    {
	        Html html = new Html ();
	
	        HelpId = "changing_a_reseller_plan";
	
	        // PlanID comes from ResellerTemplatePage.ReadQueryString, which runs during OnInit.
	        _wizard = new ResellerTemplateWizard (PlanID);
	        _wizard.Submit += new System.EventHandler (WizardSubmit);
	        _wizard.CancelUrl = "list.aspx";
	        _wizard.DoneUrl = "list.aspx";
	
	        html += _wizard;
	
	        SetHtml (html);
	    }
	
	    private void WizardSubmit (object sender, System.EventArgs e)
	    {
	        try {
	            ProvEngine.SetResellerTemplateInfo (_wizard.PlanInfo as Minonex.WVH.ResellerPlanInfo);
	        }
	        catch (System.Exception ex) {
	            SetErrorMessage (_ ("Error adding plan"), ex);
	            throw;
	        }
	    }
	}
}
