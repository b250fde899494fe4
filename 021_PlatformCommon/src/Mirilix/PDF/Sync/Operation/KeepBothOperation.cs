/*
 * Resolves a conflict by keeping both versions. It copies the local file under a free name beside
 * the original and uploads that copy as a new server document with its own sync record. It then
 * lets the server version win for the original by running a download, or a delete when the
 * record's checkout state is Deleted. Each sub-operation is run only through Execute, not through
 * SyncOperationConductor, so its PreExecute and PostExecute are not called.
 */
using System.IO;
using System.Threading;
using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;
using SelleTro.Redline;
using PlatformCommon;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync.Operation
{
    public class KeepBothOperation : DownloadOperation
    {
        private static readonly ISyncCategory UploadCategory = SyncCategory.GetCategory(SyncCategoryType.KeepBoth);

        public KeepBothOperation(ISyncConnection pSyncConnection, ACloudStorageDocument pDocument, System.Threading.CancellationToken pToken, ISyncFile pSyncFile) : base(pSyncConnection, pDocument, pToken, pSyncFile)
        {
            SetCategory(UploadCategory);
        }
      
        public override void Execute()
        {
            var conflictFile = Document.Account.GetAvailableFilename(Document, Token);
            // The leading slash is stripped because Path.Combine drops earlier parts when a later
            // one is rooted. For example, store "/data", path "/Docs" and copy name "a.pdf" give
            // "/data/Docs/a.pdf", while an unstripped "/Docs" would give "/Docs/a.pdf".
            string newFileName = Path.Combine(Account.DataStoreLocation, PlatformCommonUtilities.StripLeadingForwardSlash(Document.Path), conflictFile);
            // Overwrite is true, so a file already at the new name is replaced.
            File.Copy(Document.FullLocalFile, newFileName, true);
            FileSystemInfo newFileInfo = new FileInfo(newFileName);
            ACloudStorageDocument content = Account.GetDocument(newFileInfo);
            ISyncFile syncFile = Redline.Core.SyncManager.DataStore.CreateSyncFile(SyncConnection);
            syncFile.Path = content.Path;
            syncFile.Name = content.Name;
            syncFile.FullLocalFile = content.FullLocalFile;
            content.CreateSyncFile(SyncConnection);
            // The copy is uploaded as its own document under its own record. It uses this
            // operation's Token, so cancelling this operation also cancels the upload.
            UploadOperation operation = new UploadOperation(SyncConnection, content, Token, syncFile);
            operation.Execute();
            ISyncOperation serverOperation = GetServerOperation();
            serverOperation.Execute();
        }

        public override string Icon
        {
            // The comparison is exact and case-sensitive, so ".BTX" gets the general keep-both
            // icon.
            get { return Path.GetExtension(Document.ServerPath) == ".btx" ? SyncIconDictionaries.BTXAsNewFile : Apple.Resources.Resources.KeepBothIcon; }
        }

        private ISyncOperation GetServerOperation()
        {
            // SyncFile must be non-null here; the constructor requires one but does not check it.
            if (SyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.Deleted)
            {
                return new DeleteOperation(SyncConnection, SyncFile, SyncVisitor.GetFileSystemInfo(Document), Document, Token);
            }
            return new DownloadOperation(SyncConnection, Document, Token, SyncFile);
        }
    }
}
