using System.Threading.Tasks;
using System.Windows.Input;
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

        public ProjectFileTree FileTree
        {
            get { return _fileTree; }
            set { SetValue(ref _fileTree, value); }
        }

        public IStudioFileManager StudioFileManager { get; set; }

        /// <summary>
        /// Opens the project file a link points to, by its path relative to the project's root.
        /// </summary>
        public Task OpenProjectHyperlink(string pRelativePath)
        {
            return StudioFileManager == null ? Task.CompletedTask : StudioFileManager.OpenProjectFile(pRelativePath);
        }

        public ICommand UploadFileCommand { get; set; }

        // The project-file commands below take the file's remote path.

        public ICommand CheckoutFileCommand { get; set; }

        public ICommand CheckinFileCommand { get; set; }

        public ICommand UndoCheckoutFileCommand { get; set; }

        public ICommand UpdateServerCopyCommand { get; set; }

        public ICommand DiscardChangesCommand { get; set; }

        public ICommand RevertChangesCommand { get; set; }

        public ICommand EditOfflineCommand { get; set; }

        public ICommand OpenProjectCopyCommand { get; set; }

        public ICommand PresentFileRevisionHistoryDialogCommand { get; set; }

        public ICommand UploadFolderCommand { get; set; }
    }
}
