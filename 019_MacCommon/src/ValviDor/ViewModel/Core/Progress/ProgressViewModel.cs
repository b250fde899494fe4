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
    public class ProgressViewModel : WindowViewModel, IProgressViewModel
    {
        private double _progress;
        private string _displayText;

        #region Instancing methods
        public ProgressViewModel()
        {
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public double Progress
        {
            get { return _progress; }
            set
            {
                if (_progress == value) { return; }
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                if (_displayText == value) { return; }
                _displayText = value;
                OnPropertyChanged(nameof(DisplayText));
            }
        }

        public ICommand CancelCommand { get; private set; }
        #endregion
    }
}
