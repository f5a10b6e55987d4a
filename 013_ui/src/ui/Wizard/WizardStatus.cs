/*
 * Defines the modes, results and navigation buttons of a wizard; the navigation values are bit
 * flags meant to be combined.
 */
using System;

namespace LanmeFen.UI.Wizard {
    public enum WizardMode {
        Add,
        Edit,
        Overview,
        AddMode = Add,
        AddOrganization = Add,
        Creating = Add,
        EditMode = Edit,
        Modify = Edit,
        New = Add,
        Normal = 10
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
        CanBack = Previous,
        CanFinish = Finish,
        CanNext = Next,
        Close = Cancel,
        Custom = 256,
        /// <summary>
        /// Free is 15, all four button bits; Custom, NextOnly and _Undefined sit on separate higher
        /// bits, so Free &amp; NextOnly is 0.
        /// </summary>
        Free = Cancel | Previous | Next | Finish,
        NextOnly = 1024,
        None = 0,
        _Undefined = 4096
    }
}
