using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Base of the view models shown in a window of their own: it keeps whether the window is open
    /// and the result it closes with; Close asks the dialog service to close the window.
    /// </summary>
    public abstract class WindowViewModel : ViewModel, IWindowViewModel
    {
        #region Events
        public event EventHandler<RequestedCloseEventArgs> RequestedClose;
        #endregion

        #region Properties
        public bool IsOpen { get; private set; }

        public BBDialogResult Result { get; protected set; }
        #endregion

        #region Window
        public void OnWindowOpened()
        {
            IsOpen = true;
        }

        public void OnWindowClosing(CancelEventArgs pArgs)
        {
        }

        public void OnWindowClosed()
        {
            IsOpen = false;
        }
        #endregion

        #region Protected methods
        protected void Close(BBDialogResult pResult)
        {
            Result = pResult;
            RequestedClose?.Invoke(this, new RequestedCloseEventArgs());
        }
        #endregion
    }
}
