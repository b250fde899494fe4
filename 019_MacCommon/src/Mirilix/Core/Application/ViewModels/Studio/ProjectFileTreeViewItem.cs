namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A folder or file row of a project's file tree; the root folder has no parent.
    /// </summary>
    public abstract class ProjectFileTreeViewItem
    {
        protected ProjectFileTreeViewItem(ProjectFolderNode pParent)
        {
            Parent = pParent;
        }

        public ProjectFolderNode Parent { get; private set; }
    }
}
