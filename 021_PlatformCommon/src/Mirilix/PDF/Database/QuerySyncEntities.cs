using System.Collections.Generic;
using System.IO;

using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;
using SelleTro.Framework;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Lists sync connections for one account, or for every account when none is given.
    /// </summary>
    public class QuerySyncEntities : IDataStoreOperation<List<ISyncConnection>>
    {
        public QuerySyncEntities(ACloudStorageAccount pAccount = null)
        {
            Account = pAccount;
        }

        public ACloudStorageAccount Account { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>A list of <see cref="Mirilix.PDF.Sync.ISyncConnection"/>s for the supplied account, if account is null, then all sync connections found.</returns>
        public List<ISyncConnection> Execute()
        {
            // Without an account, every account folder under the connection root is walked,
            // because the iterator descends into subfolders.
            lock (QueryFacilitator.SyncRoot)
            {
                List<ISyncConnection> syncConnections = new List<ISyncConnection>();

                //  We didn't supply an account so return all the known sync connections.
                if (Account == null)
                {
                    //  Make sure we have a base director.
                    if (Directory.Exists(SyncManager.SYNC_CONNECTION_DIRECTORY))
                    {
                        //  Visit each connect file in the root directory.
                        QueryFacilitator.VisitMetadata(SyncManager.SYNC_CONNECTION_DIRECTORY, (SyncConnection connection) =>
                        {
                            // Entries that fail to deserialize, including the folders themselves,
                            // arrive as null and are skipped.
                            if (connection != null)
                                syncConnections.Add(connection);
                        });
                    }
                }
                else
                {
                    //  We supplied an account, path down to the directory and get all the connection files for that account.
                    string folder = Path.Combine(SyncManager.SYNC_CONNECTION_DIRECTORY, Account.Hash);

                    if (Directory.Exists(folder))
                    {
                        //  Visit the account connection folder visiting each connection file.
                        QueryFacilitator.VisitMetadata(folder, (SyncConnection connection) =>
                        {
                            if (connection != null)
                                syncConnections.Add(connection);
                        });
                    }
                }

                // An empty list is returned when the folder does not exist, never null.
                return syncConnections;
            }
        }
    }
}
