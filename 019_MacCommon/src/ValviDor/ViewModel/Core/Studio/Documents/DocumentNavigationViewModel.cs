using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Utilities.Eventing;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio.Documents
{
    /// <summary>
    /// The folder tree of a project's documents tab, with the pending changes under it. A click
    /// or a selection in the tree makes that item the selected one; a double click opens a file
    /// or opens and closes a folder.
    /// </summary>
    public class DocumentNavigationViewModel : BaseViewModel
    {
        private IStudioItemViewModel _selectedItem;
        private ICommand _selectionChangedCommand;
        private bool _isBusy;
        private bool _isShowFilesEnabled;

        public DocumentNavigationViewModel(IRootDirectoryViewModel pRoot, PendingChangesViewModel pPendingChanges, IMenuItemViewModel pInviteMenuItem)
        {
            Root = pRoot;
            Items = new List<IStudioItemViewModel> { pRoot };
            PendingChanges = pPendingChanges;
            InviteMenuItem = pInviteMenuItem;

            _selectionChangedCommand = new RelayCommand<IStudioItemViewModel>(Select, item => item != null);
            ClickCommand = new RelayCommand<IStudioItemViewModel>(Select, item => item != null);
            DoubleClickCommand = new RelayCommand<IStudioItemViewModel>(Open, item => item != null);
            ContextMenuCommand = new RelayCommand<MenuOpenedEventArgs>(
                args => args.Items = MenuItems.ToList(),
                args => args != null && SelectedItem != null);
        }

        public IRootDirectoryViewModel Root { get; }

        /// <summary>
        /// The tree's top level: the project's top folder alone.
        /// </summary>
        public IEnumerable<IStudioItemViewModel> Items { get; }

        public PendingChangesViewModel PendingChanges { get; }

        /// <summary>
        /// The button on the top folder's row that invites people to the project.
        /// </summary>
        public IMenuItemViewModel InviteMenuItem { get; }

        /// <summary>
        /// The context menu of the selected item.
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } = new ObservableCollection<IMenuItemViewModel>();

        public IStudioItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            private set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    NotifyPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public List<IStudioItemViewModel> GetSelectedItems()
        {
            var items = new List<IStudioItemViewModel>();
            if (SelectedItem != null)
                items.Add(SelectedItem);
            return items;
        }

        /// <summary>
        /// Selects the item the tree selected.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get { return _selectionChangedCommand; }
            set
            {
                _selectionChangedCommand = value;
                NotifyPropertyChanged(nameof(SelectionChangedCommand));
            }
        }

        public ICommand ClickCommand { get; }

        public ICommand DoubleClickCommand { get; }

        public ICommand ContextMenuCommand { get; }

        /// <summary>
        /// The project is being fetched; the top folder's row shows a spinner.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    NotifyPropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// The tree shows files as well as folders.
        /// </summary>
        public bool IsShowFilesEnabled
        {
            get { return _isShowFilesEnabled; }
            set
            {
                if (_isShowFilesEnabled != value)
                {
                    _isShowFilesEnabled = value;
                    NotifyPropertyChanged(nameof(IsShowFilesEnabled));
                }
            }
        }

        public void Select(IStudioItemViewModel pItem)
        {
            SelectedItem = pItem;
        }

        private void Open(IStudioItemViewModel pItem)
        {
            Select(pItem);
            if (pItem is IDocumentCollectionViewModel collection)
            {
                collection.IsExpanded = !collection.IsExpanded;
            }
            else if (pItem.OpenCommand?.CanExecute(null) == true)
            {
                pItem.OpenCommand.Execute(null);
            }
        }
    }
}
