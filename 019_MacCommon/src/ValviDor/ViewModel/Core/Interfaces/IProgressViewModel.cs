using System.ComponentModel;
using System.Windows.Input;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// What the progress view binds to: the bar follows Progress, the label DisplayText, and the
    /// Cancel button runs CancelCommand.
    /// </summary>
    public interface IProgressViewModel : IViewModel, INotifyPropertyChanged
    {
        double Progress { get; }

        string DisplayText { get; }

        ICommand CancelCommand { get; }
    }
}
