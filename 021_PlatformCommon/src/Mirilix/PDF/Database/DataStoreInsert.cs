/*
 * Writes a sync file or sync connection to its .bsmx record path under the shared SyncRoot lock,
 * in the same way as DataStoreUpdate.
 */
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;

namespace Mirilix.PDF.Database
{
    public class DataStoreInsert<T> : IDataStoreOperation<DataStoreResult> where T : class
    {
        public DataStoreInsert(T pSyncFile)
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
                // GetPath already ends the path in .bsmx, so SerializeType keeps it unchanged and
                // only creates a missing folder before writing.
                string fullPath = QueryFacilitator.GetPath(Item);
                QueryFacilitator.SerializeType(Item, fullPath);

                // -1 is returned in every case.
                return new DataStoreResult() { IntegerResult = -1 };
            }
        }
    }
}
