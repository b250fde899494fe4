namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The properties of a project folder.
    /// </summary>
    public class FolderPropertiesArgs : PropertiesArgs
    {
        public FolderPropertiesArgs(ProjectFileTreeViewItem pItem) : base(pItem)
        {
        }
    }
}
