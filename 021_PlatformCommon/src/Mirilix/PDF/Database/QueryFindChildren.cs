using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;
using System.IO;

namespace Mirilix.PDF.Database
{    
    /// <summary>
    /// Collects the account's connections whose path lies under the parent's path and differs in
    /// depth.
    /// </summary>
    public class QueryFindChildren : IDataStoreOperation<IList<ISyncConnection>>
    {
        public QueryFindChildren(ISyncConnection pParent)
        {
            Parent = pParent;
        }

        public ISyncConnection Parent { get; private set; }

        /// <summary>
        /// Executes the IDataStoreOperation logic.
        /// </summary>
        /// <returns>A list of <see cref="Mirilix.PDF.Sync.ISyncConnection"/> on success or an empty list on failure.</returns>
        public IList<ISyncConnection> Execute()
        {
            lock (QueryFacilitator.SyncRoot)
            {
                // Parent must not be null, or this line throws.
                var account = Redline.Core.DocumentInterfaceManager.GetAccount(Parent.AccountHash);
                List<ISyncConnection> connections = Mirilix.Framework.Redline.Core.SyncManager.DataStore.GetSyncConnections(account);
                List<ISyncConnection> children = new List<ISyncConnection>();

                foreach (var connection in connections)
                {
                    var tmp_1 = Path.Combine(Parent.Path, Parent.Name);
                    var tmp_2 = Path.Combine(connection.Path, connection.Name);

                    var split_1 = tmp_1.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                    var split_2 = tmp_2.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

                    //  If the connection isn't the same one we are looking up, then we need to look further to find children.
                    if (split_1 != null && split_2 != null && split_1.Length != split_2.Length)
                    {
                        //  Connection path/name.
                        string sectionOne = Path.Combine(Parent.Path, Parent.Name).ToLower();
                        //  Section we are searching for that is the child of the connection above.
                        string sectionTwo = Path.Combine(connection.Path, connection.Name).ToLower();

                        // Comparison is case-insensitive and requires the parent path as a whole
                        // leading folder prefix.
                        if (sectionTwo.StartsWith(sectionOne.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                            children.Add(connection);
                    }
                }

                return children;
            }
        }
    }
}
