/*
 * Downloads a remote document, or creates a remote folder locally, as an operation in the
 * add-local-item category. The constructor has the document create its sync record and then adopts
 * that record. PreExecute marks the operation executing and inserts the record into the data
 * store. Execute then either creates the directory or authenticates and downloads the file.
 * Whatever happens, Execute resets the record to Ready and updates the store only if the folder or
 * downloaded file exists on disk.
 */
using System;
using System.Threading;
using Mirilix.Framework.Doc.Interface;
using CoreFoundation;
using Foundation;
using IO = System.IO;

namespace Mirilix.PDF.Sync.Operation
{
	public class AddOperation : DownloadOperation
	{
		public AddOperation(ISyncConnection pSyncConnection, ACloudStorageDocument pDocument, CancellationToken pToken)
			: base(pSyncConnection, pDocument, pToken, null)
		{
			SyncConnection = pSyncConnection;
			// Must run before SyncFile is read from the document on the next line.
			pDocument.CreateSyncFile(pSyncConnection);
			SyncFile = pDocument.SyncFile;
			SetCategory(AddCategory);
		}

		private const string OperationName = "Download";
		private const string OperationDescription = "Dowload from Remote";

		public override string Name => "Download from Remote";

		public override string Description => SyncFile.Path;

		public override string Icon
		{
			get
			{
				if (SyncFile.IsDirectory)
					return "Images/Sync/DownloadIcons/download-new-folder.png";

				string icon;
				// GetExtension keeps the dot, so "a.pdf" looks up ".pdf"; an unknown or absent
				// extension falls through to the generic icon.
				if (SyncIconDictionaries.DownloadDictionary.TryGetValue(IO.Path.GetExtension(Document.RelativePath), out icon))
					return icon;

				return "Images/Sync/DownloadIcons/download-generic.png";
			}
		}

		public override SyncStateType GetState()
		{
			return SyncStateType.Added;
		}

		private static readonly ISyncCategory AddCategory = SyncCategory.GetCategory(SyncCategoryType.AddLocalItem);

		public override void PreExecute()
		{
			State = SyncOperationState.Executing;
			Mirilix.Framework.Redline.Core.SyncManager.DataStore.Insert(SyncFile);
		}

		public override void Execute()
		{
			// This will return the actual location of the where the file is written
			string fileLocation = string.Empty;

			try
			{

				if (Document?.IsDirectory == true)
				{
					if (!IO.Directory.Exists(Document.FullLocalFile))
						IO.Directory.CreateDirectory(Document.FullLocalFile);
				}
				else
				{
					SyncFile.State = SyncStateType.Downloading;
					// The first callback performs the download and captures the written path; the
					// second does nothing, which leaves fileLocation empty.
					Mirilix.Framework.Redline.Factory.CloudAccountAuthenticator.Authenticate(Account, () =>
					{
						fileLocation = Account.DownloadDocument(Document, Token);
					}, () =>
					{
					}, false);
				}
			}
			finally
			{
				// Runs even when the download throws, so the record never stays in Downloading.
				SyncFile.State = SyncStateType.Ready;

				if (Document.IsDirectory && IO.Directory.Exists(Document.FullLocalFile))
					Mirilix.Framework.Redline.Core.SyncManager.DataStore.Update(SyncFile);
				else if (IO.File.Exists(fileLocation))
					Mirilix.Framework.Redline.Core.SyncManager.DataStore.Update(SyncFile);
			}
		}

		public override string ToString()
		{
			return String.Format("AddOperation");
		}

	}
}
