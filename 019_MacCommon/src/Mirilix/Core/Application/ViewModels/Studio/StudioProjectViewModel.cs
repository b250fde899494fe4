using System.Windows.Input;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The open Studio project: its file tree and the commands that upload into it. The upload
    /// commands take an AddProjectFilesArgs or an UploadProjectFolderArgs.
    /// </summary>
    public class StudioProjectViewModel : AStudioDialogViewModel
    {
        ProjectFileTree _fileTree;

        public ProjectFileTree FileTree
        {
            get { return _fileTree; }
            set { SetValue(ref _fileTree, value); }
        }

        public ICommand UploadFileCommand { get; set; }

        public ICommand UploadFolderCommand { get; set; }
    }
}
