using System;
using LanmeFen.UI;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.site_plans
{
    [SecRoleAccess(SecondaryLoginRole.Salesman)]
	/// <summary>
	/// Add Organization Template is a wizard that invokes User_control OrgTemplateWizard. 
	/// Done button page is specified as List Org Template page.
	/// </summary>
	public class add_org_template : ISPAdminPage
	{
		private OrgTemplateWizard _wizard = null;

		// Render the form for display.
		public override void RenderForm()
		{
			this.HelpId    = "add_organization_plan";

			Html html  = new Html();
			_wizard    = new OrgTemplateWizard();
			_wizard.Submit += new EventHandler( WizardSubmit );
			_wizard.CancelUrl = "list_org_templates.aspx";
			_wizard.DoneUrl   = "list_org_templates.aspx";
			html += _wizard;

			SetHtml(html);
		}

		private void WizardSubmit(object sender, EventArgs e)
		{
			try
			{
                if (_wizard.PlanInfo.Plan.Name.Length > 128)
    				throw new Exception(_("MSGID_10720B2F"));
                if (_wizard.PlanInfo.Plan.Description.Length > 512)
    				throw new Exception(_("MSGID_FBEC39C"));
                
				// Call the provisioning engine.
				ProvEngine.AddSiteTemplate(_wizard.PlanInfo as SitePlanInfo);

				// On success go back to the list page.
				Response.Redirect("list_org_templates.aspx", false);
			}
			catch (Exception ex)
			{
				SetErrorMessage(_("MSGID_481"), ex);
				throw;
			}
		}
	}
}
