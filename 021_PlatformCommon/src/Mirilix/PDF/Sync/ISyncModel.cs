/*
 * Pairs a cloud storage document with its sync file record.
 */
namespace Mirilix.PDF.Sync
{
    using Mirilix.Framework.Doc.Interface;

    public interface ISyncModel
    {
        ACloudStorageDocument CloudDocument { get; set; }

        ISyncFile SyncFile { get; set; }
    }
}
