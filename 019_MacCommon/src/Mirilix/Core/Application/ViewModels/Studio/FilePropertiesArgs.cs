namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The properties of a project file.
    /// </summary>
    public class FilePropertiesArgs : PropertiesArgs
    {
        public FilePropertiesArgs(ProjectFileNode pItem) : base(pItem)
        {
        }
    }
}
