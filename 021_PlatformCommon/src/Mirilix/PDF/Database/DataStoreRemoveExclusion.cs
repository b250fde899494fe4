using Mirilix.Framework.Doc.Interface;
using Mirilix.Framework.Redline.Core;
using Mirilix.PDF;
using Mirilix.PDF.Sync;
using SyncManager = Mirilix.Framework.Redline.Core.SyncManager;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Removes the exclusion by deleting records, or stores an explicit included record when none
    /// exists.
    /// </summary>
    public class DataStoreRemoveExclusion : IDataStoreOperation<DataStoreResult>
    {
        public DataStoreRemoveExclusion(ACloudStorageDocument pDocument)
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
                var file = SyncManager.DataStore.FindFile(Document);

                //  A file objects was found and must be removed.
                if (file != null)
                {
                    // Deleting the record clears the exclusion, because an item with no record is
                    // treated as not excluded.
                    SyncManager.DataStore.Delete(file);

                    //  Excluded file is a directory, need to remove all files and directories under this root.
                    if (file.IsDirectory)
                    {
                        QueryFacilitator.VisitMetadata(QueryFacilitator.GetSyncFileRoot(Document), (SyncFile syncFile) =>
                            { SyncManager.DataStore.Delete(syncFile); });
                    }
                }
                //  No file object by the given document exists and therefore must be inserted into the data store.
                else
                {
                    //  Try to find the parent sync connection object.
                    var connection = SyncManager.DataStore.FindSyncEntity(Document);

                    //  Create the new syncfile and update the datastore.
                    file = SyncManager.DataStore.CreateSyncFile(Document, connection);
                    // The new record stores an explicit IsExcluded = false for the document.
                    file.IsExcluded = false;

                    SyncManager.DataStore.Insert(file);
                }

                return new DataStoreResult();
            }
        }
    }
}
