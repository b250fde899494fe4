namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The properties of a project file that is in a session.
    /// </summary>
    public class FileInSessionPropertiesArgs : PropertiesArgs
    {
        public FileInSessionPropertiesArgs(ProjectFileTreeViewItem pItem) : base(pItem)
        {
        }
    }
}
