/*
 * Holds one menu entry's text, icon, tooltip and command, all fixed by the constructor, plus
 * visibility and checked state that can change later and announce each change through the base
 * view model so that bound menus refresh. SubmenuCommand and IsCheckable are plain settable
 * properties that raise no notification, so a change to them after a view has bound to the item is
 * not announced.
 */
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A plain menu entry: text, icon, tooltip and the command it runs. A checkable entry keeps
    /// its checked state.
    /// </summary>
    public class MenuItemViewModel : BaseViewModel, IMenuItemViewModel
    {
        /// <summary>
        /// Starts null, so the entry reports no checked state until one is assigned; IsVisible, in
        /// contrast, starts true.
        /// </summary>
        private bool? _isChecked;
        private bool _isVisible = true;

        public MenuItemViewModel(string pText, string pIcon, ICommand pCommand, string pToolTip = null)
        {
            Text = pText;
            Icon = pIcon;
            Command = pCommand;
            ToolTip = pToolTip;
        }

        public string Text { get; }

        public string ToolTip { get; }

        public string Icon { get; }

        public ICommand Command { get; }

        public ICommand SubmenuCommand { get; set; }

        public bool IsCheckable { get; set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    NotifyPropertyChanged(nameof(IsVisible));
                }
            }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Nullable comparison, so any move between null, false and true counts as a change
                // and notifies; assigning the current value again raises nothing.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    NotifyPropertyChanged(nameof(IsChecked));
                }
            }
        }
    }
}
