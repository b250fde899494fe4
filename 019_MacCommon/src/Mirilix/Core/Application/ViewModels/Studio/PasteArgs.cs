namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Where cut or copied project items are pasted: into the folder, next to the item.
    /// </summary>
    public class PasteArgs
    {
        public PasteArgs(ProjectFolderNode pParentFolder, ProjectFileTreeViewItem pItem)
        {
            ParentFolder = pParentFolder;
            Item = pItem;
        }

        public ProjectFolderNode ParentFolder { get; private set; }

        public ProjectFileTreeViewItem Item { get; private set; }
    }
}
