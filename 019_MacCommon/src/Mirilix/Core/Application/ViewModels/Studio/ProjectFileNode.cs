using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A file of a project's file tree, with the project view model whose commands act on it.
    /// </summary>
    public class ProjectFileNode : ProjectFileTreeViewItem
    {
        public ProjectFileNode(ProjectFolderNode pParent, IStudioProjectFile pProjectFile, StudioProjectViewModel pProjectViewModel) : base(pParent)
        {
            ProjectFile = pProjectFile;
            ProjectViewModel = pProjectViewModel;
        }

        public IStudioProjectFile ProjectFile { get; private set; }

        public StudioProjectViewModel ProjectViewModel { get; private set; }

        public string WorkingCopyPath
        {
            get { return ProjectFile != null ? ProjectFile.GetWorkingCopyPath() : null; }
        }
    }
}
