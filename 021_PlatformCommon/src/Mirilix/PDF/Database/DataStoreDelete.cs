/*
 * Removes the stored .bsmx record of a sync file or sync connection from disk, finding it through
 * QueryFacilitator.GetPath while holding the shared SyncRoot lock.
 */
using System.IO;

using Mirilix.PDF.Sync;

namespace Mirilix.PDF.Database
{
    public class DataStoreDelete<T> : IDataStoreOperation<DataStoreResult> where T : class
    {
        public DataStoreDelete(T pFile)
        {
            Item = pFile;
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
                string filename = QueryFacilitator.GetPath(Item);

                // GetPath gives an empty string for any other type, which neither Exists check
                // matches, so nothing is removed; a folder at the path is deleted with its
                // contents.
                if (File.Exists(filename))
                    File.Delete(filename);
                else if (Directory.Exists(filename))
                    Directory.Delete(filename, true);

                // -1 is returned whether or not anything was deleted.
                return new DataStoreResult() { IntegerResult = -1 };
            }
        }
    }
}
