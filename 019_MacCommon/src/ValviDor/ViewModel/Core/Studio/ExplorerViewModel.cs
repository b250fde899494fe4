using System;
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
    /// The explorer of a project tab: the items of the folder (or the drawings) it shows, the
    /// search that filters them by name, the thumbnails or details layout, its columns and its
    /// menus. State follows the items: Loading until they arrive, Empty when there are none,
    /// NoResults when the search matches none, Results otherwise.
    /// </summary>
    public class ExplorerViewModel : BaseViewModel
    {
        private List<IStudioItemViewModel> _allItems = new List<IStudioItemViewModel>();
        private IEnumerable<IStudioItemViewModel> _items = Enumerable.Empty<IStudioItemViewModel>();
        private IList<object> _selectedObjects = new List<object>();
        private string _searchText;
        private bool _showDetails;
        private ExplorerState _state;
        private ICommand _dropFilesCommand;
        private bool _loaded;
        private readonly MenuItemViewModel _thumbnailsLayout;
        private readonly MenuItemViewModel _detailsLayout;

        public ExplorerViewModel(IEnumerable<ExplorerColumnViewModel> pColumns, ExplorerState pInitialState = ExplorerState.Loading)
        {
            _state = pInitialState;
            Columns = new List<ExplorerColumnViewModel>(pColumns ?? Enumerable.Empty<ExplorerColumnViewModel>());

            _thumbnailsLayout = new MenuItemViewModel(null, null, new RelayCommand<object>(x => ShowDetails = false)) { IsCheckable = true, IsChecked = true };
            _detailsLayout = new MenuItemViewModel(null, null, new RelayCommand<object>(x => ShowDetails = true)) { IsCheckable = true, IsChecked = false };
            Layouts = new List<IMenuItemViewModel> { _thumbnailsLayout, _detailsLayout };

            ContextMenuCommand = new RelayCommand<MenuOpenedEventArgs>(
                args => args.Items = ActionMenu.Items.Where(i => i == null || i.IsVisible).ToList(),
                args => args != null);
            ColumnContextMenuCommand = new RelayCommand<MenuOpenedEventArgs>(
                args => args.Items = Columns.Cast<IMenuItemViewModel>().ToList(),
                args => args != null);
        }

        #region Items

        /// <summary>
        /// The items that match the search, in the order they were given.
        /// </summary>
        public IEnumerable<IStudioItemViewModel> Items
        {
            get { return _items; }
            private set
            {
                _items = value;
                NotifyPropertyChanged(nameof(Items));
            }
        }

        public IList<object> SelectedObjects
        {
            get { return _selectedObjects; }
            set
            {
                _selectedObjects = value ?? new List<object>();
                NotifyPropertyChanged(nameof(SelectedObjects));
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    NotifyPropertyChanged(nameof(SearchText));
                    ApplySearch();
                }
            }
        }

        public ExplorerState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    NotifyPropertyChanged(nameof(State));
                }
            }
        }

        /// <summary>
        /// The items are being fetched: the content area shows nothing until SetItems.
        /// </summary>
        public void BeginLoading()
        {
            _loaded = false;
            _allItems = new List<IStudioItemViewModel>();
            Items = Enumerable.Empty<IStudioItemViewModel>();
            State = ExplorerState.Loading;
        }

        public void SetItems(IEnumerable<IStudioItemViewModel> pItems)
        {
            _loaded = true;
            _allItems = pItems?.Where(i => i != null).ToList() ?? new List<IStudioItemViewModel>();
            SelectedObjects = new List<object>();
            ApplySearch();
        }

        /// <summary>
        /// Whether an item passes the filters besides the search; every item does here.
        /// </summary>
        protected virtual bool IsShown(IStudioItemViewModel pItem)
        {
            return true;
        }

        protected void ApplySearch()
        {
            // Until the items have come, a search has nothing to filter.
            if (!_loaded)
                return;

            var search = SearchText?.Trim();
            var matches = _allItems
                .Where(IsShown)
                .Where(i => string.IsNullOrEmpty(search) || (i.Name ?? string.Empty).IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .ToList();
            Items = matches;

            if (_allItems.Count == 0)
                State = ExplorerState.Empty;
            else if (matches.Count == 0)
                State = ExplorerState.NoResults;
            else
                State = ResultsState;
        }

        /// <summary>
        /// The state shown when there are items to show.
        /// </summary>
        protected virtual ExplorerState ResultsState
        {
            get { return ExplorerState.Results; }
        }

        #endregion

        #region Layout

        /// <summary>
        /// True for the details table, false for the thumbnails.
        /// </summary>
        public bool ShowDetails
        {
            get { return _showDetails; }
            set
            {
                if (_showDetails != value)
                {
                    _showDetails = value;
                    _thumbnailsLayout.IsChecked = !value;
                    _detailsLayout.IsChecked = value;
                    NotifyPropertyChanged(nameof(ShowDetails));
                }
            }
        }

        /// <summary>
        /// The thumbnails and details toggles; the one in use is checked.
        /// </summary>
        public IList<IMenuItemViewModel> Layouts { get; }

        public List<ExplorerColumnViewModel> Columns { get; }

        #endregion

        #region Menus and commands

        public ActionMenuViewModel ActionMenu { get; } = new ActionMenuViewModel();

        public ActionMenuViewModel LayoutsActionMenu { get; } = new ActionMenuViewModel();

        /// <summary>
        /// The large buttons an empty folder shows (upload, new folder...).
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> NoItemsMenuItems { get; } = new ObservableCollection<IMenuItemViewModel>();

        /// <summary>
        /// Takes the paths of files dropped on the explorer; null refuses every drop.
        /// </summary>
        public ICommand DropFilesCommand
        {
            get { return _dropFilesCommand; }
            set
            {
                _dropFilesCommand = value;
                NotifyPropertyChanged(nameof(DropFilesCommand));
            }
        }

        /// <summary>
        /// The items' context menu offers the visible actions of the action menu.
        /// </summary>
        public ICommand ContextMenuCommand { get; }

        /// <summary>
        /// The details header's menu: one check entry per column.
        /// </summary>
        public ICommand ColumnContextMenuCommand { get; }

        #endregion
    }
}
