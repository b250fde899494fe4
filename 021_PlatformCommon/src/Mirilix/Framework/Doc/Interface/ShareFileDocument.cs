/*
 * Document that rebuilds a connector entry from its own fields, choosing a directory or file entry
 * by IsDirectory, and stores its ID in its sync file. CacheSyncFile only creates a sync file when
 * none exists.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using TelbeNix;

    public class ShareFileDocument : CloudDocument
    {
        public ShareFileDocument(ACloudStorageAccount pAccount, string pServerPath)
            : base(pAccount, pServerPath)
        {
        }

        public override ICloudEntry GetCloudDocument()
        {
            CloudFileEntry entry = CreateShareFileEntry();
            entry.Name = Name;
            entry.Path = Path;
            entry.ID = ID;
            entry.Size = FileSize;
            entry.Modified = ServerModificationDate;
            return entry;
        }

        private CloudFileEntry CreateShareFileEntry()
        {
            if (IsDirectory)
            {
                return new ShareFileDirectory();
            }
            return new ShareFileFile();
        }

        protected override void InitializeSyncFile()
        {
            // Carries the ID copied in by ShareFileAccount into the sync record.
            SyncFile.FileID = ID;
        }

        public override void CacheSyncFile()
        {
            if (SyncFile == null)
            {
                CreateSyncFile(null);
            }
        }
    }
}
