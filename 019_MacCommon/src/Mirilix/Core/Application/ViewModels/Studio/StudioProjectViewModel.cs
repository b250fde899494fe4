using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The open Studio project: its file tree and the commands that upload into it and act on
    /// its files. The upload commands take an AddProjectFilesArgs or an UploadProjectFolderArgs.
    /// </summary>
    public class StudioProjectViewModel : AStudioDialogViewModel
    {
        ProjectFileTree _fileTree;

        public StudioProjectViewModel(StudioViewModel pStudioViewModel, IStudioProject pProject)
        {
            StudioViewModel = pStudioViewModel;
            Project = pProject;
            PendingChanges = new ObservableCollection<ProjectFileNode>();
        }

        public StudioViewModel StudioViewModel { get; private set; }

        public IStudioProject Project { get; private set; }

        public string ProjectTitle
        {
            get { return Project != null && Project.Info != null ? Project.Info.Name : string.Empty; }
        }

        /// <summary>
        /// The files with local changes or check-outs waiting to go to the server.
        /// </summary>
        public ObservableCollection<ProjectFileNode> PendingChanges { get; private set; }

        public bool SyncingEnabled { get; set; }

        public bool SettingsEnabled { get; set; }

        /// <summary>
        /// The titles of the check-in and check-out menu items.
        /// </summary>
        public string CheckinString { get; set; }

        public string CheckoutString { get; set; }

        public ProjectFileTree FileTree
        {
            get { return _fileTree; }
            set { SetValue(ref _fileTree, value); }
        }

        public IStudioFileManager StudioFileManager { get; set; }

        /// <summary>
        /// The dashboard tabs open on the project.
        /// </summary>
        public int TabCount { get; private set; }

        public void IncrementTabCount()
        {
            TabCount++;
        }

        public void DecrementTabCount()
        {
            TabCount--;
        }

        /// <summary>
        /// Opens the project file a link points to, by its path relative to the project's root; a
        /// link without one points to the project itself, which is open.
        /// </summary>
        public Task OpenProjectHyperlink(string pRelativePath)
        {
            return StudioFileManager == null || string.IsNullOrEmpty(pRelativePath) ? Task.CompletedTask : StudioFileManager.OpenProjectFile(pRelativePath);
        }

        public ICommand UploadFileCommand { get; set; }

        // The project-file commands below take the file's remote path.

        public ICommand CheckoutFileCommand { get; set; }

        public ICommand CheckinFileCommand { get; set; }

        public ICommand UndoCheckoutFileCommand { get; set; }

        public ICommand UpdateServerCopyCommand { get; set; }

        public ICommand DiscardChangesCommand { get; set; }

        public IAsyncCommand RevertChangesCommand { get; set; }

        public ICommand EditOfflineCommand { get; set; }

        public ICommand OpenProjectCopyCommand { get; set; }

        public ICommand PresentFileRevisionHistoryDialogCommand { get; set; }

        public IAsyncCommand OpenProjectFileCommand { get; set; }

        public ICommand CopyItemCommand { get; set; }

        public ICommand CutItemCommand { get; set; }

        public IAsyncCommand PasteCommand { get; set; }

        public ICommand RevokeCheckoutCommand { get; set; }

        public ICommand PresentReplaceFileDialogCommand { get; set; }

        public ICommand PresentPropertiesCommand { get; set; }

        public ICommand PresentDownloadCopyDialogCommand { get; set; }

        public IAsyncCommand PresentSaveFileAsDialogCommand { get; set; }

        public ICommand PresentShareLinkDialogCommand { get; set; }

        public ICommand PresentCheckoutReviewDialogCommand { get; set; }

        public ICommand PresentRenameDialogCommand { get; set; }

        public ICommand PresentAddFolderDialogCommand { get; set; }

        public ICommand PresentUploadFilesDialogCommand { get; set; }

        public ICommand PresentUploadFolderDialogCommand { get; set; }

        public ICommand PresentDeleteItemsDialogCommand { get; set; }

        public ICommand PresentDeleteFileDialogCommand { get; set; }

        public ICommand PresentDeleteFolderDialogCommand { get; set; }

        public IAsyncCommand RefreshProjectCommand { get; set; }

        public ICommand SyncProjectFilesCommand { get; set; }

        public ICommand SetSyncIncludeCommand { get; set; }

        public ICommand InviteAttendeesCommand { get; set; }

        public ICommand LaunchSettingsCommand { get; set; }

        public ICommand LeaveProjectCommand { get; set; }

        public IAsyncCommand AddToExistingSession { get; set; }

        public IAsyncCommand CheckoutProjectFileToSession { get; set; }

        public IAsyncCommand JoinSession { get; set; }

        public bool PresentCheckoutReviewDialogCommandCanExecute(object pParameter)
        {
            return PresentCheckoutReviewDialogCommand != null && PresentCheckoutReviewDialogCommand.CanExecute(pParameter);
        }

        public bool PresentFileRevisionHistoryDialogCommandCanExecute(object pParameter)
        {
            return PresentFileRevisionHistoryDialogCommand != null && PresentFileRevisionHistoryDialogCommand.CanExecute(pParameter);
        }

        public bool PresentShareLinkDialogCommandCanExecute(object pParameter)
        {
            return PresentShareLinkDialogCommand != null && PresentShareLinkDialogCommand.CanExecute(pParameter);
        }

        public bool EditOfflineCommandCanExecute(object pParameter)
        {
            return EditOfflineCommand != null && EditOfflineCommand.CanExecute(pParameter);
        }

        /// <summary>
        /// True when the file's working copy is on this computer.
        /// </summary>
        public Task<bool> HasLocalWorkingCopy(ProjectFileNode pFileNode)
        {
            var path = pFileNode != null ? pFileNode.WorkingCopyPath : null;
            return Task.FromResult(!string.IsNullOrEmpty(path) && File.Exists(path));
        }

        public Task<bool> IsFileOpen(ProjectFileNode pFileNode)
        {
            return Task.FromResult(pFileNode != null && pFileNode.IsOpen);
        }

        /// <summary>
        /// The row's status icon: a conflict or an edit without check-out first, then a file in a
        /// session, then who has it checked out; a file nobody has checked out shows the lock.
        /// </summary>
        public Task<ProjectFileCellIconType> GetFileIconType(ProjectFileNode pFileNode)
        {
            ProjectFileCellIconType type;
            if (pFileNode == null)
            {
                type = ProjectFileCellIconType.None;
            }
            else if (pFileNode.IsInConflict)
            {
                type = ProjectFileCellIconType.Conflict;
            }
            else if (pFileNode.IsRogueEdit)
            {
                type = ProjectFileCellIconType.RogueEdit;
            }
            else if (pFileNode.InSession)
            {
                type = ProjectFileCellIconType.Session;
            }
            else if (pFileNode.IsCheckedOutByMe)
            {
                type = ProjectFileCellIconType.CheckedInBySelf;
            }
            else if (pFileNode.IsCheckedOut())
            {
                type = ProjectFileCellIconType.CheckedOutBySelf;
            }
            else
            {
                type = ProjectFileCellIconType.CheckedIn;
            }
            return Task.FromResult(type);
        }

        public ICommand UploadFolderCommand { get; set; }
    }
}
