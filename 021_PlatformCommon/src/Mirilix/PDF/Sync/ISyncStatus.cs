/*
 * Exposes a read-only sync status message.
 */
namespace Mirilix.PDF.Sync
{
    public interface ISyncStatus
    {
        string StatusMessage { get; }
    }
}
