using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The buttons an alert offers, in the order they are shown.
    /// </summary>
    public enum AlertButtons
    {
        OK,
        // Both spellings are used by callers; they name the same single OK button.
        Ok = OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }
}
