/*
 * Removes a sync connection. It deletes the connection's hashed .bsmx file, then deletes the
 * account's connection folder once that folder is empty. For a directory connection, it also
 * clears the exclusion flag on each sync file record stored beneath that directory, calling the
 * data store's Update while the lock is still held.
 */
using System.IO;

using Mirilix.PDF.Sync;
using PlatformCommon;

namespace Mirilix.PDF.Database
{
    public class QueryRemoveSyncEntity : IDataStoreOperation<DataStoreResult>
    {
        public QueryRemoveSyncEntity(ISyncConnection pSyncEntity)
        {
            Entity = pSyncEntity;
        }

        public ISyncConnection Entity { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>An empty <see cref="DataStoreResult"/> object.</returns>
        public DataStoreResult Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                // Entities that are not the concrete SyncConnection class are skipped entirely.
                SyncConnection connection = (Entity as SyncConnection);

                if (connection != null)
                {
                    string path = Path.Combine(Entity.Path, Entity.Name);
                    // The file name is the SHA-1 of the account hash plus Path combined with Name,
                    // in the account-hash folder of the connection directory, the same place
                    // GetPath writes connections.
                    string fullPath = QueryFacilitator.GetSyncConnectionFile(Entity.AccountHash, path);

                    if (File.Exists(fullPath))
                        File.Delete(fullPath);

                    string directory = Path.GetDirectoryName(fullPath);
                    DirectoryInfo dirInfo = new DirectoryInfo(directory);

                    // Only an empty folder is deleted, so other connections of the same account
                    // keep theirs.
                    if (dirInfo.Exists && SelleTro.IO.IOUtilities.IsDirectoryEmpty(dirInfo.FullName))
                        dirInfo.Delete();

                    //  Make sure we mark any existing syncfiles as no longer excluded.
                    if (Entity.IsDirectory)
                    {
                        var account = Mirilix.Framework.Redline.Core.DocumentInterfaceManager.GetAccount(Entity.AccountHash);

                        // An unknown account skips the flag reset, but the connection file is
                        // already gone by then.
                        if (account != null)
                        {
                            // Sync file records mirror server paths under SyncFileLocation, so
                            // Path and Name lead to the folder holding records for the
                            // connection's contents.
                            string fullSyncFilePath = Path.Combine(account.SyncFileLocation,
                                                                   PlatformCommonUtilities.StripLeadingForwardSlash(Entity.Path),
                                                                   Entity.Name);

                            //  Need to visit all the syncfiles below this directory and mark "IsExcluded"=false
                            QueryFacilitator.VisitMetadata(fullSyncFilePath, (SyncFile syncFile) =>
                            {
                                // Entries without a readable .bsmx record come back null and are
                                // skipped.
                                if (syncFile != null)
                                {
                                    syncFile.IsExcluded = false;
                                    Mirilix.Framework.Redline.Core.SyncManager.DataStore.Update(syncFile);
                                }
                            });
                        }
                    }
                }

                // Null is returned, never a DataStoreResult, so through DataStoreConductor this
                // looks the same as a failed run.
                return null;
            }
        }
    }
}
