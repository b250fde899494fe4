using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// A view model shown in a window of its own: the dialog service binds the window's title to
    /// its Title, tells it when the window opens and closes, lets it veto closing, closes the window
    /// when it raises RequestedClose and ends a modal run with its Result.
    /// </summary>
    public interface IWindowViewModel : IViewModel
    {
        event EventHandler<RequestedCloseEventArgs> RequestedClose;

        bool IsOpen { get; }

        BBDialogResult Result { get; }

        void OnWindowOpened();

        void OnWindowClosing(CancelEventArgs pArgs);

        void OnWindowClosed();
    }
}
