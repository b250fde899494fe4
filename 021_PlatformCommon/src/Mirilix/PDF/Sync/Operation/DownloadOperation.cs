/*
 * Fetches a document from the cloud account into local storage and, when a sync record is
 * attached, copies the document's revision and both modification dates onto that record.
 * UploadOperation and KeepBothOperation derive from it: they reuse its constructor and replace
 * Execute, Icon and other members.
 */
using System.IO;

using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Sync;
using Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
    public class DownloadOperation : SyncOperation
    {
        private const string OperationName = "Download";
        private const string OperationDescription = "Download from Remote";
        private static readonly ISyncCategory DownloadCategory = SyncCategory.GetCategory(SyncCategoryType.DownloadItem);

        /// <summary>
        /// pSyncFile is optional. With null, Execute still downloads but updates no record, and
        /// Icon cannot tell that the item is a folder.
        /// </summary>
        public DownloadOperation(ISyncConnection pSyncConnection, ACloudStorageDocument pDocument, System.Threading.CancellationToken pToken, ISyncFile pSyncFile = null) : base(pDocument, pToken, pSyncConnection)
        {
            SyncFile = pSyncFile;
            SetCategory(DownloadCategory);
        }

        public override bool IsDownload
        {
            get { return true; }
        }

        public override string Name
        {
            get { return OperationName; }
        }

        public override string Description
        {
            get { return OperationDescription; }
        }

        public override string Icon
        {
			get
			{
				// The folder check needs a sync record; without one, even a folder gets an icon
				// chosen by extension.
				if (SyncFile != null && SyncFile.IsDirectory)
				{
					return Resources.DownloadFolderOperationIcon;
				}

				string icon;

				if (SyncIconDictionaries.UpdateExistingDictionary.TryGetValue(System.IO.Path.GetExtension(Document.RelativePath), out icon))
				{
					return icon;
				}

				return "Images/Sync/UpdateExistingIcons/sync-generic.png";
			}
        }

        public override SyncStateType GetState()
        {
            return SyncStateType.PendingDownload;
        }

        /// <summary>
        /// Only the operation's State is set. The base PreExecute would also write PendingDownload
        /// to SyncFile.State and save the record, and this override skips both.
        /// </summary>
        public override void PreExecute()
        {
            State = SyncOperationState.Executing;
        }
        
        public override void Execute()
        {
            // SyncFile may be null, because the constructor defaults it to null; the lines below
            // then record nothing.
            var localFile = Account.DownloadDocument(Document, Token);

			// Sometimes the file won't exist and Download wont throw a file not found exception
			if (File.Exists(localFile) && SyncFile != null)
			{
				// These values are read from Document after DownloadDocument has returned.
				SyncFile.Revision = Document.Revision;
				SyncFile.ServerModificationDate = Document.ServerModificationDate;
				SyncFile.LocalModificationDate = Document.LocalModificationDate;
			}
        }

        public override string ToString()
        {
            return $"[DownloadOperation: Document={Document.ServerPath}]";
        }
    }
}
