/*
 * Path excluded from syncing, linked to its connection through SyncConnectionID.
 */
namespace Mirilix.PDF.Sync
{
    public interface ISyncExclusion
    {
        int ID { get; set; }
        int SyncConnectionID { get; set; }
        string Name { get; set; }
        string Path { get; set; }
        string FullName { get; set; }
        bool IsDirectory { get; set; }
    }
}
