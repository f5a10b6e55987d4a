using LanmeFen.UI.Wizard;

namespace Minonex.CP.common.widgets.plans
{
	/// <summary>
	/// A wizard that selects services: the mode it runs in (adding or editing), which its
	/// service pages ask for.
	/// </summary>
	public interface IServiceSelectionWizard
	{
		WizardMode Mode { get; }
	}
}
