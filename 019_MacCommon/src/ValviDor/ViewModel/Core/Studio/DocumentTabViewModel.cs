using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Utilities.Eventing;
using ValviDor.ViewModel.Core.Studio.Documents;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The documents tab of a project dashboard: the folder tree on the left, and the explorer
    /// with the path above it on the right. The explorer shows the content of the folder
    /// selected in the tree; the path leads from the top folder to it, each step selecting its
    /// folder again.
    /// </summary>
    public class DocumentTabViewModel : BaseViewModel, ITabItemViewModel
    {
        private IDirectoryViewModel _shownDirectory;

        public DocumentTabViewModel(string pToolTip, ScreenImageLoader pIcon, IRootDirectoryViewModel pRoot, IMenuItemViewModel pInviteMenuItem)
        {
            ToolTip = pToolTip;
            Icon = pIcon;
            Navigation = new DocumentNavigationViewModel(pRoot, new PendingChangesViewModel(), pInviteMenuItem);
            Explorer = new ExplorerViewModel(new[]
            {
                ColumnKeys.Name, ColumnKeys.Created, ColumnKeys.CheckedOutBy, ColumnKeys.DownloadedBy,
                ColumnKeys.Size, ColumnKeys.Type, ColumnKeys.Modified
            }.Select(k => new ExplorerColumnViewModel(k, k.ToString())));

            Navigation.PropertyChanged += OnNavigationChanged;
            Navigation.Select(pRoot);
        }

        public string ToolTip { get; }

        public ScreenImageLoader Icon { get; }

        public DocumentNavigationViewModel Navigation { get; }

        public ExplorerViewModel Explorer { get; }

        public BreadcrumbsViewModel Breadcrumbs { get; } = new BreadcrumbsViewModel();

        /// <summary>
        /// Shows the selected folder's content again.
        /// </summary>
        public void Refresh()
        {
            if (_shownDirectory != null)
                ShowDirectory(_shownDirectory);
        }

        private void OnNavigationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DocumentNavigationViewModel.SelectedItem) && Navigation.SelectedItem is IDirectoryViewModel directory)
            {
                ShowDirectory(directory);
            }
        }

        private void ShowDirectory(IDirectoryViewModel pDirectory)
        {
            _shownDirectory = pDirectory;
            Breadcrumbs.Items = FindPath(Navigation.Root, pDirectory)
                .Select(d => (IBreadcrumbViewModel)new BreadcrumbViewModel(d.Name, null, new RelayCommand<object>(x => Navigation.Select(d))))
                .ToList();

            var items = pDirectory.Items;
            if (items == null)
            {
                Explorer.SetItems(null);
                return;
            }

            if (items.IsCompleted)
            {
                ShowItems(pDirectory, items);
                return;
            }

            Explorer.BeginLoading();
            PropertyChangedEventHandler handler = null;
            handler = (s, e) =>
            {
                if (e.PropertyName != nameof(AsyncResult<object>.IsCompleted))
                    return;
                items.PropertyChanged -= handler;
                ShowItems(pDirectory, items);
            };
            items.PropertyChanged += handler;
        }

        private void ShowItems(IDirectoryViewModel pDirectory, AsyncResult<IEnumerable<IStudioItemViewModel>> pItems)
        {
            // A folder selected meanwhile has taken the explorer over.
            if (_shownDirectory != pDirectory)
                return;

            if (pItems.Exception != null)
                Explorer.State = ExplorerState.Error;
            else
                Explorer.SetItems(pItems.Result);
        }

        /// <summary>
        /// The folders from the top folder down to the given one, through the sub-folders already
        /// loaded; only the folder itself when it cannot be reached that way.
        /// </summary>
        public static List<IDirectoryViewModel> FindPath(IDirectoryViewModel pRoot, IDirectoryViewModel pTarget)
        {
            var path = new List<IDirectoryViewModel>();
            if (pRoot != null && Find(pRoot, pTarget, path, new HashSet<IDirectoryViewModel>()))
                return path;
            return new List<IDirectoryViewModel> { pTarget };
        }

        private static bool Find(IDirectoryViewModel pCurrent, IDirectoryViewModel pTarget, List<IDirectoryViewModel> pPath, HashSet<IDirectoryViewModel> pSeen)
        {
            if (!pSeen.Add(pCurrent))
                return false;

            pPath.Add(pCurrent);
            if (pCurrent == pTarget)
                return true;

            // the load's own result: Result is taken a moment after the load ends (a Sync may select a folder in between)
            var children = pCurrent.Directories is { Task.IsCompletedSuccessfully: true } directories ? directories.Task.Result : null;
            if (children != null)
            {
                foreach (var child in children.OfType<IDirectoryViewModel>())
                {
                    if (Find(child, pTarget, pPath, pSeen))
                        return true;
                }
            }

            pPath.RemoveAt(pPath.Count - 1);
            return false;
        }
    }
}
