using System;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Asks for one value: a title, a statement, a prompt beside the text field holding Value.
    /// OK closes with BBDialogResult.OK, Cancel (or closing the window) with BBDialogResult.Cancel.
    /// </summary>
    public class InputBoxViewModel : ViewModel, IWindowViewModel, INotifyPropertyChanged
    {
        private string _value;

        #region Instancing methods
        public InputBoxViewModel(string pTitle, string pStatement, string pPrompt)
        {
            Title = pTitle;
            Statement = pStatement;
            Prompt = pPrompt;
            Result = BBDialogResult.Cancel;

            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK));
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<RequestedCloseEventArgs> RequestedClose;
        #endregion

        #region Properties
        public string Title { get; private set; }

        public string Statement { get; private set; }

        public string Prompt { get; private set; }

        public string Value
        {
            get { return _value; }
            set
            {
                if (_value == value) { return; }
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public bool IsOpen { get; private set; }

        public BBDialogResult Result { get; private set; }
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

        #region Private methods
        private void Close(BBDialogResult pResult)
        {
            Result = pResult;
            RequestedClose?.Invoke(this, new RequestedCloseEventArgs());
        }
        #endregion
    }
}
