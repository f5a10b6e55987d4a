using System;

namespace LanmeFen.UI.Wizard {
    public enum WizardMode {
        Add,
        Edit,
        Overview,
    }

    public enum WizardStatus {
        Unsubmitted,
        Success,
        Failure,
    }

    [Flags]
    public enum WizardNavigation {
        Cancel = 1 << 0,
        Previous = 1 << 1,
        Next = 1 << 2,
        Finish = 1 << 3,
    }
}
