/*
 * Looks up the sync file record for a document, or for an explicit path, name and account hash. It
 * builds the record's .bsmx path inside the account's sync file location and passes that path to
 * the factory. Execute runs under the shared SyncRoot lock and is timed by the report timer. If
 * the weakly held document has been collected, Execute takes the path branch, using fields that
 * the document constructor never sets.
 */
using System;

using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF;
using Mirilix.PDF.Sync;
using Mirilix.PDF.Util;
using SelleTro.Framework;
using System.IO;
using PlatformCommon;

namespace Mirilix.PDF.Database
{
    public class QueryFindFile : IDataStoreOperation<ISyncFile>
    {
        /// <summary>
        /// Held weakly so that the query does not keep the document alive; Document returns null
        /// once the document has been collected.
        /// </summary>
        private WeakReference<ACloudStorageDocument> _document;

        public QueryFindFile(ACloudStorageDocument pDocument)
        {
            _document = new WeakReference<ACloudStorageDocument>(pDocument);
        }

        public QueryFindFile(string pPath, string pName, string pAccountHash)
        {
            Path = pPath;
            Name = pName;
            AccountHash = pAccountHash;
            _document = null;
        }

        public ACloudStorageDocument Document { get { return _document == null ? null : _document.GetTarget(); } }

        public string Path { get; private set; }

        public string Name { get; private set; }

        public string AccountHash { get; private set; }

        public ISyncFile Execute()
        {
            PDFUtil.Report.TimerStart("QueryFindFile.Execute");

            lock (QueryFacilitator.SyncRoot)
            {
                ISyncFile retValue = null;

                //  We supplied a valid ACloudStorageDocument, let's work off that.
                if (Document != null)
                {
                    // The document branch normalizes the whole ServerPath. The explicit branch
                    // only strips a leading slash and appends Name, so path "/Reports" and name
                    // "a.pdf" give SyncFileLocation, Reports and a.pdf combined, plus .bsmx.
                    string path = System.IO.Path.Combine(Document.Account.SyncFileLocation, PlatformCommonUtilities.NormalizeServerPath(Document.ServerPath));
                    path += ".bsmx";

                    //  Search for the syncfile.
                    retValue = GetSyncFile(path);
                }

                //  We supplied the navigation components we are looking for. We may or may not have found the file.
                else
                {
                    //  If the supplied account hash is okay.
                    var account = Redline.Core.DocumentInterfaceManager.GetAccount(AccountHash);

                    // An unknown account hash leaves the result null.
                    if (account != null)
                    {
                        //  Make the full path.
                        string path = System.IO.Path.Combine(account.SyncFileLocation, PlatformCommonUtilities.StripLeadingForwardSlash(Path), Name);
                        path += ".bsmx";

                        //  Look for the file.
                        retValue = GetSyncFile(path);
                    }
                }

                PDFUtil.Report.TimerEnd("QueryFindFile.Execute");
                return retValue;
            }
        }

        private ISyncFile GetSyncFile(string pLookup)
        {
            // The lookup is left to the factory, and whatever it returns, null included, goes
            // straight back to the caller.
            return Mirilix.Framework.Redline.Factory.GetSyncFile(pLookup);
        }
    }
}
