using System;

namespace ValviDor.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Raised by a window view model that asks for its window to be closed.
    /// </summary>
    public class RequestedCloseEventArgs : System.EventArgs
    {
    }
}
