using Mirilix.Core.Framework;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A new folder to add to a project: its name as typed, and the command that creates it.
    /// </summary>
    public class AddProjectFolderViewModel : AStudioDialogViewModel
    {
        public string FolderName { get; set; }

        public IAsyncCommand AddFolderCommand { get; set; }
    }
}
