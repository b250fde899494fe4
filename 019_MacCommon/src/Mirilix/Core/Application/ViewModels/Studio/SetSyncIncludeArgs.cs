namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Whether a project item's local copy is kept in step with the server.
    /// </summary>
    public class SetSyncIncludeArgs
    {
        public SetSyncIncludeArgs(ProjectFileTreeViewItem pItem, bool pIncludeInSync)
        {
            Item = pItem;
            IncludeInSync = pIncludeInSync;
        }

        public ProjectFileTreeViewItem Item { get; private set; }

        public bool IncludeInSync { get; private set; }
    }
}
