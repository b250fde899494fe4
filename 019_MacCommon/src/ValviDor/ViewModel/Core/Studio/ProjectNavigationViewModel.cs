using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The tab column of a project dashboard. A tab is always selected: the first one to begin
    /// with, and a tab that is not in the column is not taken.
    /// </summary>
    public class ProjectNavigationViewModel : BaseViewModel
    {
        private ITabItemViewModel _selectedItem;

        public ProjectNavigationViewModel(IEnumerable<ITabItemViewModel> pItems, ICommand pLaunchSettingsCommand)
        {
            Items = pItems.Where(i => i != null).ToList();
            LaunchSettingsCommand = pLaunchSettingsCommand;
            _selectedItem = Items.FirstOrDefault();
        }

        public IList<ITabItemViewModel> Items { get; }

        public ITabItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value != null && value != _selectedItem && Items.Contains(value))
                {
                    _selectedItem = value;
                    NotifyPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        /// <summary>
        /// The settings button under the tabs.
        /// </summary>
        public ICommand LaunchSettingsCommand { get; }
    }
}
