using System.Linq;
using Mac.Common;
using Mac.Common.Windows.View;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Framework;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Framework.Util;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Strings = Mirilix.Core.Localization.Properties.Resources;

namespace Mirilix.Core.Application.Extension.Studio
{
    /// <summary>
    /// A Studio project's dashboard in a document tab of a view manager.
    /// </summary>
    public static class StudioDashboardTabExtensions
    {
        /// <summary>
        /// Adds a tab showing the project's dashboard (its documents from the project's file tree), its view made by the dialog service's registered factory, and
        /// activates it; the project counts the tab until the tab is cleaned up.
        /// </summary>
        public static StudioDashboardTab AddStudioDashboardTab(this ViewManager pViewManager, StudioProjectViewModel pProject)
        {
            // A folder entered (its tile double-clicked) is selected, as a click in the tree selects it.
            DocumentTabViewModel documents = null;
            var root = new ProjectRootDirectoryViewModel(pProject.ProjectTitle, pProject.FileTree.RootNode, new RelayCommand<IStudioItemViewModel>(folder => documents.Navigation.Select(folder)));
            documents = new DocumentTabViewModel(Strings.StrDocuments, new ScreenImageLoader("Resources/Studio/studio_file_pdf<theme>.svg"), root, null);
            // Files dropped on the explorer are uploaded into the folder it shows, which then shows them (the project's tree
            // listed again, below).
            documents.Explorer.DropFilesCommand = new RelayCommand<string[]>(async files =>
            {
                var folder = (ProjectDirectoryViewModel)documents.Navigation.SelectedItem;
                await ((IAsyncCommand)pProject.UploadFileCommand).ExecuteAsync(new AddProjectFilesArgs(folder.Node, files.ToList()));
            }, files => files != null && documents.Navigation.SelectedItem is ProjectDirectoryViewModel);
            var drawings = new DrawingTabViewModel(Strings.StrDrawings, new ScreenImageLoader("Resources/Studio/studio_drawings<theme>.svg"), new DisciplinesViewModel(Strings.StrDiscipline, Strings.StrAll));
            var viewModel = new ProjectDashboardViewModel(pProject, pProject.ProjectTitle, documents, drawings, pProject.LaunchSettingsCommand);
            var tab = new StudioDashboardTab { ViewModel = viewModel };
            // The project's tree listed again (Sync, a change) is shown while the tab is: its tree from the top folder, the
            // folder shown (or the nearest one above it still there) found again in it and shown, with its path. One listing
            // at a time: one told while the one before is still finding the folder (New Folder's and Sync's at once) waits for
            // it, else it finds no path (the top folder forgotten) and shows the top folder, or leaves the path bar short.
            System.Threading.Tasks.Task shownAgain = System.Threading.Tasks.Task.CompletedTask;
            pProject.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(StudioProjectViewModel.FileTree) && tab.ViewManager?.DocumentTabs.Contains(tab) == true)
                    MainThreadInvoker.ExecuteOnMainThread(async () =>
                    {
                        var (before, done) = (shownAgain, new System.Threading.Tasks.TaskCompletionSource<bool>());
                        shownAgain = done.Task;
                        await before;
                        try
                        {
                            var path = DocumentTabViewModel.FindPath(root, documents.Navigation.SelectedItem as ProjectDirectoryViewModel).OfType<ProjectDirectoryViewModel>().Skip(1).ToList();
                            root.Relisted();
                            ProjectDirectoryViewModel shown = root;
                            foreach (var step in path)
                                shown = (await shown.Directories.Task).OfType<ProjectDirectoryViewModel>().FirstOrDefault(d => d.Node.ProjectFolder.Info.Id == step.Node.ProjectFolder.Info.Id) ?? shown;
                            if (documents.Navigation.SelectedItem is ProjectDirectoryViewModel)
                                documents.Navigation.Select(shown);
                            documents.Refresh();
                        }
                        finally
                        {
                            done.SetResult(true);
                        }
                    });
            };
            pProject.IncrementTabCount();
            var dialogService = (MacDialogService)global::ValviDor.ViewModel.Core.ViewModel.DefaultDialogService;
            pViewManager.AddDocumentTab(tab, dialogService.CreateViewController(viewModel));
            return tab;
        }

        /// <summary>
        /// Makes the dashboard's tab the active one, on the page given (its documents or its drawings).
        /// </summary>
        public static void ActivateStudioDashboardTab(this ViewManager pViewManager, StudioDashboardTab pTab, ITabItemViewModel pPage)
        {
            pViewManager.ActiveTab = pTab;
            pTab.ViewModel.Navigation.SelectedItem = pPage;
        }
    }
}
