using System;
using System.IO;
using System.Linq;

using Mirilix.Framework;
using Mirilix.PDF.Sync;
using Mirilix.Framework.Doc.Interface;
using PlatformCommon;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Finds the connection of the folder that holds a connection, or the connection whose folder
    /// contains a document's path.
    /// </summary>
    public class QueryFindParent : IDataStoreOperation<ISyncConnection>
    {
        /// <summary>
        /// Constructs a QueryFindParent with the given sync connection object.
        /// </summary>
        public QueryFindParent(ISyncConnection pChild)
        {
            Child = pChild;
        }

        /// <summary>
        /// Constructs a QueryFindParent with the given server document instance that is the child directory.
        /// </summary>
        public QueryFindParent(ACloudStorageDocument pDocument)
        {
            Document = pDocument;
        }

        public ISyncConnection Child { get; private set; }

        public ACloudStorageDocument Document { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>The <see cref="Mirilix.PDF.Sync.ISyncConnection"/> for the given document, if found.</returns>
        public ISyncConnection Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                if (Child != null)
                {
                    // For a Child, this returns the stored connection of the folder that holds it,
                    // whose Path + Name key is the child's Path.
                    string path = Child.Path;
                    string syncConnectionPath = QueryFacilitator.GetSyncConnectionFile(Child.AccountHash, path);

                    //  If the connection file was found, return that.
                    if (File.Exists(syncConnectionPath))
                        return QueryFacilitator.DeserializeType<SyncConnection>(syncConnectionPath);
                }
                else if (Document != null)
                {
                    // GetSyncConnections is called while holding SyncRoot and relies on the same
                    // reentrant lock.
                    var connections = Mirilix.Framework.Redline.Core.SyncManager.DataStore.GetSyncConnections(Document.Account);

                    foreach (var connection in connections)
                    {
                        var serverPath = PlatformCommonUtilities.NormalizeServerPath(Document.Path);
                        var normalized = PlatformCommonUtilities.NormalizeServerPath(Path.Combine(connection.Path, connection.Name));

                        // The first connection whose normalized path is the document's folder or
                        // a whole leading folder of it wins, in the order the data store lists
                        // them; the root connection (an empty path) holds every document.
                        var separator = Path.DirectorySeparatorChar.ToString();
                        if ((separator + serverPath + separator).StartsWith((separator + normalized).TrimEnd(Path.DirectorySeparatorChar) + separator, StringComparison.Ordinal))
                            return connection;
                    }
                }

                return null;
            }
        }
    }
}
