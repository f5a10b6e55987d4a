/*
 * Service-selection step of the user template wizard: it supplies the page title, description and
 * form heading, then leaves building the selection form to the base page.
 */
using System.Collections;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.TreeWizard;
using Minonex.CP.common.widgets.plans;

namespace Minonex.CP.siteadmin.usertemplates
{
    public class SelectServicesPage : BaseTemplateSelectServicesPage
	{
        public SelectServicesPage(string id, TreeNode t, Hashtable data)
			: base(id, t, data)
		{
		}
		#region WizardPage Members


		/// <summary>
		/// initData is not used here.
		/// </summary>
		public override void Initialize(Hashtable initData)
		{
			Title = _("MSGID_708"); // "Services"
			Description = _("MSGID_906"); // "Select services to provision to users."
		}

		protected override void PrepareForm(FormTable Form)
		{
			Form.Title = _("MSGID_939"); // "Select Services"
			
			base.PrepareForm(Form);
		}
		#endregion WizardPage Members
	}
}
