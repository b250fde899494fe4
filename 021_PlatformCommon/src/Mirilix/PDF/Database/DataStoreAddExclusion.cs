using Mirilix.PDF;
using Mirilix.PDF.Sync;
using Mirilix.Framework.Doc.Interface;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Marks a document, and everything under it if it is a folder, as excluded from sync.
    /// </summary>
    public class DataStoreAddExclusion : IDataStoreOperation<DataStoreResult>
    {
        public DataStoreAddExclusion(ACloudStorageDocument pDocument)
        {
            Document = pDocument;
        }

        public ACloudStorageDocument Document { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>An empty <see cref="DataStoreResult"/> object.</returns>
        public DataStoreResult Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                //  Will be None if the ancestor is not in exclusion.
                var ancestor = Redline.Core.SyncManager.DataStore.IsExcluded(Document);

                //  Default state, none meaning it can be in (not excluded); member is nested in an exluded directory.
                if (ancestor != SyncExclusionType.None)
                    return new DataStoreResult();

                //  Try to find an existing file.
                var file = Redline.Core.SyncManager.DataStore.FindFile(Document);

                //  Found an existing file.
                if (file != null)
                {
                    //  Wasn't already excluded so exclude it now.
                    file.IsExcluded = true;
                    // The local file path is refreshed along with the flag so that the record
                    // written matches the current document.
                    file.FullLocalFile = Document.FullLocalFile;
                    Redline.Core.SyncManager.DataStore.Update(file);

                    //  Inserted exclusion is a directory, need to update all decendants as excluded.
                    if (file.IsDirectory)
                    {
                        // Walks the whole mirrored subtree and sets every descendant record to
                        // excluded, not only the direct children.
                        QueryFacilitator.VisitMetadata(QueryFacilitator.GetSyncFileRoot(Document), (SyncFile syncFile) =>
                        {
                            if (syncFile != null)
                            {
                                syncFile.IsExcluded = true;
                                Redline.Core.SyncManager.DataStore.Update(syncFile);
                            }
                        });
                    }
                }
                //  No file exists, we need to create a new one and update the datastore.
                else
                {
                    //  Try to find the parent sync connection object.
                    var connection = Redline.Core.SyncManager.DataStore.FindSyncEntity(Document);

                    //  Create the new syncfile and update the datastore.
                    file = Redline.Core.SyncManager.DataStore.CreateSyncFile(Document, connection);
                    // A record is created just to carry the flag, because a missing record would
                    // otherwise mean the item is not excluded.
                    file.IsExcluded = true;

                    Redline.Core.SyncManager.DataStore.Insert(file);
                }

                return new DataStoreResult();
            }
        }
    }
}
