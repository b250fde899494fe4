/*
 * Keeps the pending documents, the user's selection and the context menu's entries; the context
 * menu command hands a copy of the entries to the menu's arguments, and its condition asks for
 * arguments and at least one selected object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Utilities.Eventing;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The project's documents changed on this computer and not yet checked in, under the
    /// navigation tree. Their context menu offers MenuItems while something is selected.
    /// </summary>
    public class PendingChangesViewModel : BaseViewModel
    {
        private IList<object> _selectedObjects = new List<object>();

        public PendingChangesViewModel()
        {
            // ToList gives the menu a snapshot, so later changes to MenuItems leave an open menu's
            // entries alone.
            ContextMenuCommand = new RelayCommand<MenuOpenedEventArgs>(
                args => args.Items = MenuItems.ToList(),
                args => args != null && SelectedObjects.Count > 0);
        }

        public ObservableCollection<IDocumentItemViewModel> Items { get; } = new ObservableCollection<IDocumentItemViewModel>();

        public IList<object> SelectedObjects
        {
            get { return _selectedObjects; }
            set
            {
                // A null selection becomes an empty list, so the command's SelectedObjects.Count
                // check never meets null.
                _selectedObjects = value ?? new List<object>();
                NotifyPropertyChanged(nameof(SelectedObjects));
            }
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } = new ObservableCollection<IMenuItemViewModel>();

        public ICommand ContextMenuCommand { get; }
    }
}
