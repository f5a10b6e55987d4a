/*
 * Edit page for an existing organization template. It shows the template wizard in edit mode for
 * the current plan ID and saves the result through the provisioning engine when the wizard is
 * submitted.
 */
using System;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.site_plans
{
    [Minonex.CP.Lib.SecRoleAccess(Minonex.WVH.SecondaryLoginRole.Salesman)]
	public class edit_org_template : OrgTemplatePage
	{
		private OrgTemplateWizard _wizard = null;

		protected override void RenderCanvas()
		{
			Html html  = new Html();
			this.HelpId    = "edit_organization_plan";

			_wizard    = new OrgTemplateWizard(PlanID);
			_wizard.Submit += new EventHandler( WizardSubmit );
			_wizard.CancelUrl = "list_org_templates.aspx";
			_wizard.DoneUrl = "list_org_templates.aspx";

			html += _wizard;

			SetHtml(html);
		}

		/// <summary>
		/// After showing the error message the exception is rethrown, so it reaches the wizard's
		/// submit caller.
		/// </summary>
		private void WizardSubmit(object sender, EventArgs e)
		{
			try
			{
				// Call the provisioning engine.
				ProvEngine.SetSiteTemplateInfo(_wizard.PlanInfo as SitePlanInfo);
			}
			catch (Exception ex)
			{
				SetErrorMessage(_("MSGID_812"), ex);
				throw;
			}
		}
	}
}
