using System.Collections.Generic;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A folder of a project's file tree, with its subfolders and files.
    /// </summary>
    public class ProjectFolderNode : ProjectFileTreeViewItem
    {
        public ProjectFolderNode(ProjectFolderNode pParent, IStudioProjectFolder pProjectFolder) : base(pParent)
        {
            ProjectFolder = pProjectFolder;
            ChildFolders = new List<ProjectFolderNode>();
            ChildFiles = new List<ProjectFileNode>();
        }

        public IStudioProjectFolder ProjectFolder { get; private set; }

        public List<ProjectFolderNode> ChildFolders { get; private set; }

        public List<ProjectFileNode> ChildFiles { get; private set; }

        public void Expand()
        {
            IsExpanded = true;
        }

        public void Collapse()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// True for a folder with neither subfolders nor files.
        /// </summary>
        public bool IsEmpty()
        {
            return ChildFolders.Count == 0 && ChildFiles.Count == 0;
        }
    }
}
