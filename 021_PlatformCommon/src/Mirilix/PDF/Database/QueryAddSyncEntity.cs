using System.IO;

using Mirilix.PDF.Sync;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Stores a sync connection once; a connection that is already stored is left unchanged.
    /// </summary>
    public class QueryAddSyncEntity : IDataStoreOperation<DataStoreResult>
    {
        public QueryAddSyncEntity(ISyncConnection pSyncEntity)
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
                if (Entity != null)
                {
                    string fullPath = Path.Combine(Entity.Path, Entity.Name);
                    string hashed = QueryFacilitator.GetHash(Entity.AccountHash, fullPath) + ".bsmx";
                    // The variable is named directory but holds the full connection file path.
                    string directory = Path.Combine(SyncManager.SYNC_CONNECTION_DIRECTORY, Entity.AccountHash, hashed);

                    //  If the file exists we can just ignore this operation.
                    if (!File.Exists(directory))
                    {
                        //  We need to cast the entity to a sync connection so we can serialize it.
                        SyncConnection connection = (Entity as SyncConnection);
                        QueryFacilitator.SerializeType(connection, directory);
                    }
                }

                // Returns null rather than a DataStoreResult.
                return null;
            }
        }
    }
}
