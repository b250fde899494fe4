using System.Collections.ObjectModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A row of toolbar actions; the action menu view shows one button per item.
    /// </summary>
    public class ActionMenuViewModel
    {
        public ObservableCollection<IMenuItemViewModel> Items { get; } = new ObservableCollection<IMenuItemViewModel>();
    }
}
