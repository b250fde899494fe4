/*
 * Represents removal of a local item as a queued sync operation. It carries the file-system entry
 * and the sync record, reports PendingDelete as its pending state and LocalHigh as its priority,
 * and picks either a folder icon or an icon chosen by file extension. PostExecute marks the record
 * and the operation Ready without the cancellation and exception checks of the base version.
 */
using System.Globalization;
using System.IO;
using Mirilix.Framework.Doc;
using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Sync;
using SelleTro.Redline;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync.Operation
{
    public class DeleteOperation : SyncOperation
    {
        private const string OperationName = "Remove";
        private const string OperationDescription = "Remove local item";
        private static readonly ISyncCategory RemoveCategory = SyncCategory.GetCategory(SyncCategoryType.RemoveLocalItem);

        /// <summary>
        /// Info may be a FileInfo or a DirectoryInfo, and only the DirectoryInfo case changes the
        /// icon. Setting the category here gives every instance the RemoveLocalItem category.
        /// </summary>
        public DeleteOperation(ISyncConnection pSyncConnection, ISyncFile pSyncFile, FileSystemInfo pInfo,
            ACloudStorageDocument pDocument, System.Threading.CancellationToken pToken) : base(pDocument, pToken, pSyncConnection)
        {
            Info = pInfo;
            SyncFile = pSyncFile;
            SetCategory(RemoveCategory);
        }

        public FileSystemInfo Info { get; private set; }

        public override bool HasProgress
        {
            get { return false; }
        }

        public override string Name
        {
            get { return OperationName; }
        }

        public override string Description
        {
            get { return OperationDescription; }
        }

        /// <summary>
        /// Ranks above the LocalNormal default that SyncOperation and NullOperation report.
        /// </summary>
        public override SyncOperationPriority Priority
        {
            get { return SyncOperationPriority.LocalHigh; }
        }

        public override string Icon
        {
			get
			{
				// A folder always takes the folder icon. The extension lookup below applies only
				// when Info is not a DirectoryInfo, which includes a null Info.
				if (Info as DirectoryInfo != null)
				{
					return Apple.Resources.Resources.RemoveFolderFromLocalOperationIcon;
				}

				var icon = string.Empty;

				// The key is the extension of the document's relative path with its dot, as
				// Path.GetExtension returns it, e.g. ".pdf". An unknown extension, or a path with
				// no extension, falls through to the generic icon.
				if (SyncIconDictionaries.DeleteLocalDictionary.TryGetValue(Path.GetExtension(Document.RelativePath), out icon))
				{
					return icon;
				}

				return "Images/Sync/DeleteLocalIcons/delete-local-generic.png";
			}
        }

        public override SyncStateType GetState()
        {
            return SyncStateType.PendingDelete;
        }

		private static void CloseDeletedFile(string pFilename)
		{
			var doc = Redline.Core.Documents[pFilename];
			if (doc != null)
			{
				Redline.Core.Container.GetFactory().GetMainThreadInvoker().BeginInvoke(() =>
				{
					Redline.Core.Documents.Close(doc, false);
				});
			}
		}

		public override void Execute()
		{
			return;
		}

        private bool ShouldRemoveSyncConnection(string pPath, string pName)
        {
            if (SyncConnection == null)
            {
                return false;
            }

            var path = FileSystemUtilities.NormalizePath(pPath);

            return string.Compare(pName, SyncConnection.Name, true, CultureInfo.CurrentCulture) == 0 &&
                   string.Compare(path, SyncConnection.Path, true, CultureInfo.CurrentCulture) == 0 &&
                   string.Compare(Account.Hash, SyncConnection.AccountHash, true, CultureInfo.CurrentCulture) == 0;
        }

        public override string ToString()
        {
            return string.Format("[DeleteOperation: FullPath={0}]", Info);
        }
        /// <summary>
        /// Resets state unconditionally. Unlike SyncOperation.PostExecute it does not reload the
        /// record or look at Token or State. Unlike HandleException it does not call
        /// DataStore.Update, so the Ready and Normal values are set only on this SyncFile object.
        /// </summary>
        public override void PostExecute()
        {
            State = SyncOperationState.Ready;
            if (SyncFile != null)
            {
                SyncFile.State = SyncStateType.Ready;
                SyncFile.FileState = FileStateType.Normal;
                Redline.Factory.FileAccessFactory.FileAccessViewModel.DeleteModifiedSyncFile(SyncFile);
            }
        }
    }
}
