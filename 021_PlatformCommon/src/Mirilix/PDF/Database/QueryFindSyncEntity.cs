using Mirilix.PDF.Sync;
using Mirilix.Framework.Doc.Interface;
using System.IO;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Looks up the connection whose key is the document's server path.
    /// </summary>
    public class QueryFindSyncEntity : IDataStoreOperation<ISyncConnection>
    {
        public QueryFindSyncEntity(ACloudStorageDocument pDocument)
        {
            Document = pDocument;
        }

        public ACloudStorageDocument Document { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>The <see cref="Mirilix.PDF.Sync.ISyncConnection"/> syncfile for the given document, if found.</returns>
        public ISyncConnection Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                string path = Document.ServerPath;
                // The server path is hashed directly, so it must match the Path + Name string used
                // when the connection was stored.
                string fullPath = QueryFacilitator.GetSyncConnectionFile(Document.Account.Hash, path);

                //  If the connection file was found, return that.
                if (File.Exists(fullPath))
                {
                    return QueryFacilitator.DeserializeType<SyncConnection>(fullPath);
                }

                return null;
            }
        }
    }
}
