using System.Windows.Input;
using ValviDor.ViewModel.Core.Studio.Documents;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// An item that can be kept in sync with the project on this computer; its toggle turns that
    /// on and off.
    /// </summary>
    public interface ISyncItemViewModel : IStudioItemViewModel, ISyncStatus
    {
        string SyncToolTip { get; }

        ICommand ToggleSyncCommand { get; }
    }
}
