/*
 * Last step of the user template wizard, showing the general information entered earlier in a
 * read-only form. CreateChildControls adds a view-mode UserOverviewForm with no buttons,
 * LoadPageData fills it from the wizard's stored data, and SavePageData stores nothing.
 */
using System.Collections;
using System.Resources;
using System.Web.UI;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using Minonex.WVH;
using Minonex.CP.common;
using Minonex.CP.Lib;
using Minonex.CP.services;


namespace Minonex.CP.siteadmin.usertemplates
{
    public class SummaryWizardPage : WizardPage
	{		
		public SummaryWizardPage(string id, TreeNode t, Hashtable data)
			: base (id, t, data)
		{
		}

		#region WizardPage Members

		public override void Initialize(Hashtable initData)
		{
			Title = _("MSGID_645"); // "Summary"
			Description = _("MSGID_662"); // "Your new user template settings are listed below.";
		}

		protected override void LoadPageData(IDictionary data)
		{
			// The key pairs the tree root id with the generalData step; when that entry is missing
			// or is not a dictionary, the form is left blank.
			IDictionary generalInfo = Wizard.WizardData["root.generalData"] as IDictionary;
	
			if (null != generalInfo)
			{
				_summaryForm.SetFormProperties(generalInfo);
			}
		}

		protected override void SavePageData(IDictionary data)
		{
		}
		#endregion WizardPage Members

		protected override void CreateChildControls()
		{
			_summaryForm = new UserOverviewForm();
			_summaryForm.Title = _("MSGID_270"); // "Summary"
			_summaryForm.Mode = FormTableMode.View;
			_summaryForm.HasButtons = false;
			this.Controls.Add(_summaryForm);
		}

		protected UserOverviewForm _summaryForm;
	}
}
