/*
 * Saves a changed sync file or sync connection by serializing it again to the .bsmx path GetPath
 * derives, under the shared SyncRoot lock.
 */
using Mirilix.PDF.Sync;

namespace Mirilix.PDF.Database
{
    public class DataStoreUpdate<T> : IDataStoreOperation<DataStoreResult> where T : class
    {
        public DataStoreUpdate(T pSyncFile)
        {
            Item = pSyncFile;
        }

        public T Item { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>An empty <see cref="DataStoreResult"/> object.</returns>
        public DataStoreResult Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                // The path is built from the item's current account, Path and Name, so an item
                // whose Path or Name changed is written to a new file, not its old one.
                string fullPath = QueryFacilitator.GetPath(Item);
                QueryFacilitator.SerializeType(Item, fullPath);

                return new DataStoreResult() { IntegerResult = -1 };
            }
        }
    }
}
