/*
 * Ties a Box server path and its Box ID to the shared cloud document model. The sync file takes
 * the document's ID as its file ID. GetCloudDocument turns the document into a BoxFile or
 * BoxDirectory entry and looks the entry up by path when no ID is known.
 */
using System.Threading;
using TelbeNix;
using IO = System.IO;

namespace Mirilix.Framework.Doc.Interface
{
    public class BoxDocument : CloudDocument
    {
        public BoxDocument(ACloudStorageAccount pAccount, string pServerPath)
            : base(pAccount, pServerPath)
        {
        }

        protected override void InitializeSyncFile()
        {
            this.SyncFile.FileID = this.ID;
        }

        /// <summary>
        /// Creates a sync file only when none exists, so repeated calls keep the first one.
        /// </summary>
        public override void CacheSyncFile()
        {
            if (this.SyncFile == null)
            {
                CreateSyncFile(null);
            }
        }

        #region Access Methods


        #endregion

        #region Public Functions
        public override ICloudEntry GetCloudDocument()
        {            
            CloudFileEntry entry = CreateBoxEntry();
           
            // "0" is what CreateBoxEntry uses when no ID is known. For any path other than the
            // root it triggers a lookup by path; with BoxAccount's synchronous GetEntity this
            // replaces entry before returning, or throws with the status and message if the lookup
            // fails.
            if (entry.ID == "0" && ServerPath != "/")
            {
                Account.GetEntity(ServerPath, 
                    (complete) => { entry = complete as CloudFileEntry; }, 
                    (code, err) => { throw new System.Exception(string.Format("Failed to get Box Entity. Status: {0}. Error: {1}", code, err)); }, 
                    CancellationToken.None);
            }
            
            return entry;
        }
        #endregion

        #region Private Functions
        private CloudFileEntry CreateBoxEntry()
        {
            CloudFileEntry entry;
            
            if (this.IsDirectory)
            {
                entry = new BoxDirectory { IsDirectory = true };
            }
            else
            {
                entry = new BoxFile();
            }
            
            // A missing ID becomes "0", which GetCloudDocument then treats as unknown.
            entry.ID = this.ID ?? "0";
            entry.Path = this.Path;
            entry.Name = this.Name;
            entry.Size = this.FileSize;
            entry.Modified = this.ServerModificationDate;

            return entry;
        }
        #endregion
    }
}
