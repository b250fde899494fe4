/*
 * Sync state as a SyncStateType value plus a message string.
 */
namespace Mirilix.PDF.Sync
{
    public interface ISyncState
    {
        SyncStateType StateType { get; set; }

        string Message { get; set; }
    }
}
