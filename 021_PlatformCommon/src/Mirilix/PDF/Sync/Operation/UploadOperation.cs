/*
 * Sends a local document to the cloud account, first creating any parent folders still marked New.
 * After a successful upload it refreshes the sync record from the server's copy so the revision
 * and dates match, marks the record checked in and posts DID_CHECKIN. It derives from
 * DownloadOperation for the constructor and shared members, and overrides IsDownload, Icon,
 * GetState, PreExecute and Execute.
 */
using System;

using System.IO;

using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;

using Mirilix.PDF.Sync;
using IO = System.IO;
using Foundation;
using Mirilix.Apple.Resources;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync.Operation
{
    public class UploadOperation : DownloadOperation
    {
        private const string OperationName = "Upload";
        private const string OperationDescription = "Upload to Remote";
        private static readonly ISyncCategory UploadCategory = SyncCategory.GetCategory(SyncCategoryType.UploadItem);

        public UploadOperation(ISyncConnection pSyncConnection, ACloudStorageDocument pDocument, System.Threading.CancellationToken pToken, ISyncFile pSyncFile = null) : base(pSyncConnection, pDocument, pToken, pSyncFile)
        {
            SetCategory(UploadCategory);
        }

        public override SyncStateType GetState()
        {
            return SyncStateType.Uploading;
        }

        public override string Icon
        {
			get
			{
				var icon = string.Empty;

				if (SyncIconDictionaries.UploadNewDictionary.TryGetValue(IO.Path.GetExtension(Document.RelativePath), out icon))
				{
					return icon;
				}

				return "Images/Sync/UploadNewIcons/upload-new-generic.png";
			}
        }
        
        /// <summary>
        /// Same as DownloadOperation's override: only State is set, so Uploading is not written to
        /// the record here.
        /// </summary>
        public override void PreExecute()
        {
            State = SyncOperationState.Executing;
        }
    
        public override void Execute()
        {
            // A token that is already cancelled ends the upload quietly, with no exception, unlike
            // a cancellation during the upload below.
            if (Token.IsCancellationRequested)
            {
                return;
            }

            // Runs before the upload so that new parent folders exist before the file that goes
            // into them.
            RecursivelySyncFolders();

            Account.UploadDocument(Document, Token);
			// A cancellation during the upload is turned into an exception, so the conductor
			// records the operation as failed.
			if (Token.IsCancellationRequested)
			{
				throw new OperationCanceledException();
			}
			// Higher priority error that stopped the upload
			if (Account.CurrentState.State == CloudStorageStateType.OK)
			{
				Account.AfterUpload();
				UpdateSyncFile();
			}
        }

        private void UpdateSyncFile()
        {
            UpdateSyncFile(Document);
        }

        /// <summary>
        /// Looks the record up again instead of using the held one, and updates nothing if the data
        /// store has no record. The server copy is fetched for its revision and server date, the
        /// record is saved, and the record leaves the modified-files list.
        /// </summary>
        private void UpdateSyncFile(ACloudStorageDocument pDocument)
        {
            SyncFile = Redline.Core.SyncManager.DataStore.FindFile(pDocument);
            if (SyncFile != null)
            {
                var document = Account.GetDocument(pDocument.Path, pDocument.Name, Token);
                SyncFile.Revision = document.Revision;
                SyncFile.FileState = FileStateType.Normal;
                SyncFile.ServerModificationDate = document.ServerModificationDate;
                // The local date is set to the server date, so both match; e.g. a server date of
                // 10:05 makes the local date 10:05 as well.
                SyncFile.LocalModificationDate = SyncFile.ServerModificationDate;
                // NotCheckedOut when the service requires checkout, CheckoutNotRequired otherwise.
                SyncFile.CheckoutState = Account.Service.RequiresCheckout ? ACheckoutState.CheckoutStateEnu.NotCheckedOut : ACheckoutState.CheckoutStateEnu.CheckoutNotRequired;
                Redline.Core.SyncManager.DataStore.Update(SyncFile);
                Redline.Factory.NotificationCenter.PostNotification(ACloudStorageDocument.DID_CHECKIN, document);
                Redline.Factory.FileAccessFactory.FileAccessViewModel.DeleteModifiedSyncFile(SyncFile);
            }
        }

        public override bool IsDownload
        {
            get { return false; }
        }

        public override string ToString()
        {
            return $"[UploadOperation: Document={Document.ServerPath}]";
        }
    }
}
