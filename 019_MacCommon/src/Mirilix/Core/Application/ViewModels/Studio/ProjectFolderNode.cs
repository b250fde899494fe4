using System.Collections.Generic;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A folder of a project's file tree, holding its subfolders and files.
    /// </summary>
    public class ProjectFolderNode : ProjectFileTreeViewItem
    {
        public ProjectFolderNode(ProjectFolderNode pParent) : base(pParent)
        {
            Children = new List<ProjectFileTreeViewItem>();
        }

        public List<ProjectFileTreeViewItem> Children { get; private set; }
    }
}
