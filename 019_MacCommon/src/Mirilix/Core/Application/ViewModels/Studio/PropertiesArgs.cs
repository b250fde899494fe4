namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The project item whose properties are shown.
    /// </summary>
    public abstract class PropertiesArgs
    {
        protected PropertiesArgs(ProjectFileTreeViewItem pItem)
        {
            Item = pItem;
        }

        public ProjectFileTreeViewItem Item { get; private set; }
    }
}
