/*
 * Pairs a sync connection with a flag that makes SyncJob leave it out of a sync run.
 */
namespace Mirilix.PDF.Sync
{
    public class SyncConnectionModel
    {
        public SyncConnectionModel()
        {
        }

        public ISyncConnection SyncConnection { get; set; }
        public bool IsSkipped { get; set; }
    }
}
