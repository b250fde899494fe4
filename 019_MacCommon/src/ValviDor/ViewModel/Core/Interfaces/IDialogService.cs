using System;
using ValviDor.ViewModel.Core.EventArgs;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Shows the dialog registered for a view model's type, and alerts. Each view model reaches the
    /// service set as the default through its DialogService.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Shows the view model's dialog modally; pCompletion, when given, gets the result once the
        /// dialog has closed.
        /// </summary>
        void ShowModal(IViewModel pViewModel, Action<ClosedEventArgs> pCompletion = null);

        void ShowAlert(string pTitle = null, string pMessage = null, AlertButtons pButtons = default(AlertButtons), AlertIcons pIcon = default(AlertIcons), Action<ClosedEventArgs> pCompletion = null);

        void ShowOpenFile(string pTitle, string pPath, FileDialogFilter[] pFilters, bool pIsMultiSelect, Action<OpenFileClosedEventArgs> pCompletion);

        void ShowSaveFile(string pTitle, string pPath, FileDialogFilter[] pFilters, Action<SaveFileClosedEventArgs> pCompletion);

        void ShowOpenFolder(string pTitle, string pPath, bool pIsMultiSelect, Action<OpenFolderClosedEventArgs> pCompletion);
    }
}
