/*
 * Base for per-service configuration pages: back, next and finish are allowed, and each read of
 * NextPage asks the wizard for its next service page.
 */
using System;
using LanmeFen.UI.Wizard;

namespace Minonex.CP.common.widgets.plans
{
	public abstract class OLDBaseServiceConfigPage : WizardPage
	{
		public OLDBaseServiceConfigPage( ServiceSelectionWizard wizard ) : base( wizard )
		{
			this.Navigation = WizardNavigation.CanBack 
							| WizardNavigation.CanNext
							| WizardNavigation.CanFinish;
		}

		public ServiceSelectionWizard Wizard
		{
			get { return (ServiceSelectionWizard)base.Wizard; }
		}

		public override Type NextPage
		{
			get	{ return this.Wizard.NextServicePage(); }
		}

	}
}
