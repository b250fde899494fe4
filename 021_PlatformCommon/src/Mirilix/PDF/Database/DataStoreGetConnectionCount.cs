using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Reports how many sync connections the account has.
    /// </summary>
    public class DataStoreGetConnectionCount : IDataStoreOperation<DataStoreResult>
    {
        public DataStoreGetConnectionCount(ACloudStorageAccount pAccount)
        {
            Account = pAccount;
        }

        public ACloudStorageAccount Account { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>The number of active connections on a property of a <see cref="DataStoreResult"/> object.</returns>
        public DataStoreResult Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                var connections = Mirilix.Framework.Redline.Core.SyncManager.DataStore.GetSyncConnections(Account);

                // Depends on GetSyncConnections returning a list, never null.
                return new DataStoreResult() { IntegerResult = connections.Count };
            }
        }
    }
}
