using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Base of the view models shown in a window of their own: it keeps whether the window is open
    /// and the result it closes with; Close asks the dialog service to close the window. It tells
    /// the window's bindings of each property that changes.
    /// </summary>
    public abstract class WindowViewModel : ViewModel, IWindowViewModel, INotifyPropertyChanged
    {
        #region Events
        public event EventHandler<RequestedCloseEventArgs> RequestedClose;

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Instancing methods
        /// <summary>
        /// A window closed without an answer (its close button) leaves the result at Cancel.
        /// </summary>
        protected WindowViewModel()
        {
            Result = BBDialogResult.Cancel;
        }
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
        protected void OnPropertyChanged(string pPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// Sets the field and tells of the change; false, and no notice, when the value is the same.
        /// </summary>
        protected bool SetValue<T>(ref T pField, T pValue, [CallerMemberName] string pPropertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(pField, pValue))
            {
                return false;
            }
            pField = pValue;
            OnPropertyChanged(pPropertyName);
            return true;
        }

        protected void Close(BBDialogResult pResult)
        {
            Result = pResult;
            RequestedClose?.Invoke(this, new RequestedCloseEventArgs());
        }
        #endregion
    }
}
