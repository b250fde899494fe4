/*
 * Creates a document's folder in the cloud as an upload-category operation. Execute first calls
 * RecursivelySyncFolders, then asks the account to create the folder at the server path, and then
 * reads the account's current state. On OK it marks the matching sync record normal with no
 * checkout required and stores the new folder ID. On an exception state it shows an alert with the
 * exception message, and the record is left untouched.
 */
using System.Threading;
using TelbeNix;
using Mirilix.Framework.Doc.Interface;
using PlatformCommon;
using static Mirilix.Apple.Resources.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class CreateFolderSyncOperation : SyncOperation
	{
		private static readonly ISyncCategory UploadCategory = SyncCategory.GetCategory(SyncCategoryType.UploadItem);

        public CreateFolderSyncOperation(ACloudStorageDocument pDocument, CancellationToken pToken, ISyncConnection pSyncConnection)
            : base(pDocument, pToken, pSyncConnection)
        {
            SetCategory(UploadCategory);
        }

        public override void Execute()
		{
			RecursivelySyncFolders();
			var cloudDirectory = Account.CreateFolder(Document.ServerPath, Token);

			if (Account.CurrentState.State == CloudStorageStateType.OK)
				UpdateSyncFile(cloudDirectory);
			else if (Account.CurrentState.State == CloudStorageStateType.Exception)
				AApplicationBase.Core.Alerter.PresentAlertView(Error, Account.CurrentState.Exception.Message, Okay);
		}

		private void UpdateSyncFile(ICloudDirectory pFolder)
		{
			// The record is looked up by path, name and account hash; if none matches, nothing is
			// updated.
			SyncFile = Mirilix.Framework.Redline.Core.SyncManager.DataStore.FindFile(Document.Path, Document.Name, Account.Hash);
			if (SyncFile != null)
			{
				SyncFile.FileState = FileStateType.Normal;
				SyncFile.CheckoutState = ACheckoutState.CheckoutStateEnu.CheckoutNotRequired;
				SyncFile.FileID = pFolder.ID;
				Mirilix.Framework.Redline.Core.SyncManager.DataStore.Update(SyncFile);
			}
		}

		public override string Icon => "Images/Sync/add-folder.png";
		public override string Name => "Create Folder";
		public override string Description => "Create a new folder";
	}
}
