using Mac.Common.Utility;

namespace ValviDor.ViewModel.Core.Studio.Documents
{
    /// <summary>
    /// The sync state of a document item, shown as its sync button's icons.
    /// </summary>
    public interface ISyncStatus
    {
        GenericIconResult SyncIcon { get; }
    }
}
