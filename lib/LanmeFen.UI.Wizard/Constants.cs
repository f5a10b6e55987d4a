namespace LanmeFen.UI.Wizard
{
	/// <summary>
	/// The wizard framework's constant that WizardPage compares a wizard's mode with: a wizard
	/// in this mode gets its pages' forms in FormTable's server mode, any other in client mode.
	/// </summary>
	public class Constants
	{
		public const WizardMode WIZ_SERVER = WizardMode.Normal;
	}
}
