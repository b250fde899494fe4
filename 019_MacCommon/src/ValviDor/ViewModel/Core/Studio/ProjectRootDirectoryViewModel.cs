using System.Windows.Input;
using Mirilix.Core.Application.ViewModels.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The project's own folder, the top of its file tree as a dashboard's documents tab shows it.
    /// </summary>
    public class ProjectRootDirectoryViewModel : ProjectDirectoryViewModel, IRootDirectoryViewModel
    {
        public ProjectRootDirectoryViewModel(string pName, ProjectFolderNode pNode, ICommand pEnterCommand) : base(pName, pNode, pEnterCommand)
        {
        }
    }
}
