/*
 * Serves both as a column of the explorer table and as its checkable menu entry. The public
 * IsVisible holds the column's state, and IsChecked reads and writes it. The explicit
 * IMenuItemViewModel members give the menu fixed answers: no tooltip, icon or commands.
 */
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A column of the explorer's details table. It is also its own entry of the header's
    /// show/hide menu: checking the entry shows the column.
    /// </summary>
    public class ExplorerColumnViewModel : BaseViewModel, IMenuItemViewModel
    {
        private bool _isVisible;

        public ExplorerColumnViewModel(ColumnKeys pKey, string pHeader, bool pIsVisible = true)
        {
            Key = pKey;
            Header = pHeader;
            _isVisible = pIsVisible;
        }

        public ColumnKeys Key { get; }

        public string Header { get; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    // IsChecked reads IsVisible, so both are raised to keep the menu check in step
                    // with the column.
                    NotifyPropertyChanged(nameof(IsVisible));
                    NotifyPropertyChanged(nameof(IsChecked));
                }
            }
        }

        string IMenuItemViewModel.Text => Header;

        string IMenuItemViewModel.ToolTip => null;

        string IMenuItemViewModel.Icon => null;

        /// <summary>
        /// This is the menu entry's own visibility, always true, and differs from the public
        /// IsVisible, which belongs to the column.
        /// </summary>
        bool IMenuItemViewModel.IsVisible => true;

        bool IMenuItemViewModel.IsCheckable => true;

        public bool? IsChecked
        {
            get { return IsVisible; }
            // Null and false both hide the column; only true shows it.
            set { IsVisible = value == true; }
        }

        ICommand IMenuItemViewModel.Command => null;

        ICommand IMenuItemViewModel.SubmenuCommand => null;
    }
}
