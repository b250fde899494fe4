using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The icon, and so the alert style, an alert or message box shows.
    /// </summary>
    public enum AlertIcons
    {
        None,
        Error,
        Question,
        Success,
        Warning
    }
}
