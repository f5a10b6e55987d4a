/*
 * Service selection page for the organization wizard, used with shared services. The base class
 * builds the service list; this page supplies each service's localized display name and version
 * from ServiceInfo and adds context help. When it is the wizard's first page, navigation is
 * limited to Finish and Cancel.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Wizard;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.common.widgets.plans;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.sites
{
	//This page is only used when SharedServices is used
	public class SelectServicesPage : OLDBaseSelectServicesPage
	{
		public SelectServicesPage(ServiceSelectionWizard wizard)
			: base(wizard)
		{
			Title = _("MSGID_708"); // "Select Services to Add"
			Description = _("MSGID_110"); // "The following Services are available for the selected Organization:"

			// A first page has nothing to go back to, so Navigation is replaced with Finish and
			// Cancel only.
			if (wizard.CurrentPageNumber == 1)
				Navigation = WizardNavigation.Finish | WizardNavigation.Cancel;
		}

		protected override string ServiceDisplayName(ComponentBundle serviceInfo)
		{
			// Expects a ServiceInfo and passes its service display name through the localizer.
			ServiceInfo servicePlanInfo = serviceInfo as ServiceInfo;

			return _(servicePlanInfo.Service.DisplayName);
		}

		protected override string ServiceVersion(ComponentBundle serviceInfo)
		{
			ServiceInfo servicePlanInfo = serviceInfo as ServiceInfo;

			return servicePlanInfo.Service.Version;
		}

		protected override void PrepareForm(FormTable Form)
		{
			Form.Help = new ContextHelp("add_organization_step3",
				ConnectionManager.CurrentProvEngine().Login.IsResAdmin);
			// The help is set before the base class fills the rest of the form.
			base.PrepareForm(Form);
		}
	}
}
