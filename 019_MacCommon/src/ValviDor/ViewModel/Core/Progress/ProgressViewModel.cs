using System;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Progress
{
    /// <summary>
    /// Progress of a running job shown in a window of its own. The job sets Progress and
    /// DisplayText as it goes; Cancel closes with BBDialogResult.Cancel.
    /// </summary>
    public class ProgressViewModel : ViewModel, IProgressViewModel, IWindowViewModel
    {
        private double _progress;
        private string _displayText;

        #region Instancing methods
        public ProgressViewModel()
        {
            Result = BBDialogResult.Cancel;
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<RequestedCloseEventArgs> RequestedClose;
        #endregion

        #region Properties
        public double Progress
        {
            get { return _progress; }
            set
            {
                if (_progress == value) { return; }
                _progress = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
            }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                if (_displayText == value) { return; }
                _displayText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayText)));
            }
        }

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
