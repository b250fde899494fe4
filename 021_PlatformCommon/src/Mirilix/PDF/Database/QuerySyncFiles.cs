using System.Collections.Generic;

using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Lists every sync file record under the account's sync file location.
    /// </summary>
    public class QuerySyncFiles : IDataStoreOperation<List<ISyncFile>>
    {
        public QuerySyncFiles(ACloudStorageAccount pAccount)
        {
            Account = pAccount;
        }

        public ACloudStorageAccount Account { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperatation logic.
        /// </summary>
        /// <returns>A list of <see cref="Mirilix.PDF.Sync.ISyncFile"/>s for the supplied account.</returns>
        public List<ISyncFile> Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                // Account must not be null; there is no null check before this dereference.
                string folder = Account.SyncFileLocation;
                List<ISyncFile> syncFiles = new List<ISyncFile>();

                //  Visit all the file and directories in the supplied account's sync file directory.
                QueryFacilitator.VisitFileSystemEntities(folder, (string fullPath) =>
                {
                    //  Deserialize the types into syncfiles and add them to our list.
                    ISyncFile file = QueryFacilitator.DeserializeType<SyncFile>(fullPath);
                    // Nulls are added as well, for folders without a matching .bsmx and for
                    // unreadable files, so callers must filter them.
                    syncFiles.Add(file);
                });

                return syncFiles;
            }
        }
    }
}
