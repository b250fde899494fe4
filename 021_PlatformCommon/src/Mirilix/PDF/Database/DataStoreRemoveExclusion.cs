using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF;
using Mirilix.PDF.Sync;
using Redline = Mirilix.Framework.Redline;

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
                var file = Redline.Core.SyncManager.DataStore.FindFile(Document);

                //  A file objects was found and must be removed.
                if (file != null)
                {
                    // Deleting the record clears the exclusion, because an item with no record is
                    // treated as not excluded.
                    Redline.Core.SyncManager.DataStore.Delete(file);

                    //  Excluded file is a directory, need to remove all files and directories under this root.
                    if (file.IsDirectory)
                    {
                        QueryFacilitator.VisitMetadata(QueryFacilitator.GetSyncFileRoot(Document), (SyncFile syncFile) =>
                            { Redline.Core.SyncManager.DataStore.Delete(syncFile); });
                    }
                }
                //  No file object by the given document exists and therefore must be inserted into the data store.
                else
                {
                    //  Try to find the parent sync connection object.
                    var connection = Redline.Core.SyncManager.DataStore.FindSyncEntity(Document);

                    //  Create the new syncfile and update the datastore.
                    file = Redline.Core.SyncManager.DataStore.CreateSyncFile(Document, connection);
                    // The new record stores an explicit IsExcluded = false for the document.
                    file.IsExcluded = false;

                    Redline.Core.SyncManager.DataStore.Insert(file);
                }

                return new DataStoreResult();
            }
        }
    }
}
