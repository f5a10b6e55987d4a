/*
 * Shows a read-only summary at the end of the organization plan wizard: CreateChildControls builds
 * an OrgPlanForm, LoadPageData fills it from the wizard's "root.generalData" entry, and
 * SavePageData writes nothing back.
 */
using System.Web.UI;
using System.Collections;
using Minonex;
using LanmeFen.UI;
using LanmeFen.UI.TreeWizard;
using Minonex.CP.Lib.ControlPanel;
using Minonex.CP.Lib.ControlPanel.HTML;
using Minonex.CP.Lib.ControlPanel.Controls;

namespace Minonex.CP.ispadmin.site_plans
{
	public class SummaryWizardPage : WizardPage
	{
		protected OrgPlanForm _planForm;

		public SummaryWizardPage(string id, TreeNode t, Hashtable data)
			: base(id, t, data)
		{
		}

		public override void Initialize(Hashtable initData)
		{	
			this.Title = this._("MSGID_645");
			this.Description = this._("MSGID_698");

		}

		public OrgTemplateWizard Wizard
		{
			get
			{
				return (OrgTemplateWizard)base.Wizard;
			}
		}

		protected override void LoadPageData(IDictionary data)
		{
			IDictionary generalData = this.Wizard.WizardData["root.generalData"] as IDictionary;

			// When no dictionary is stored under that key, the form stays unfilled. _planForm must
			// already exist from CreateChildControls.
			if (generalData != null)
			{
				this._planForm.SetFormProperties(generalData);
			}
		}

		protected override void SavePageData(IDictionary data)
		{
		}

		protected override void CreateChildControls()
		{
			this._planForm = new OrgPlanForm();
			this.Controls.Add(this._planForm);
		}
	}
}
