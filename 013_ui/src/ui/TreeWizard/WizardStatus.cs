namespace LanmeFen.UI.TreeWizard
{
    /// <summary>
    /// WizardStatus enumeration. Holds the possible result when the Wizard processing is done.
    /// </summary>
    public enum WizardStatus
    {
        Unsubmitted,
        Success,
        Failure
    }

}
