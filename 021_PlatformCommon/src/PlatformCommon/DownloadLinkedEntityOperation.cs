/*
 * Downloads an entity referenced relative to a cloud document into a local folder. Execute
 * resolves the entity's server path against the document's folder, fetches the entity through the
 * account and, for document entities, starts a file download. A successful download creates or
 * updates the document's sync file, and a failed one raises a connector exception. A cancellation
 * request leads to cleanup of the monitored file.
 */
using System;
using System.Linq;
using TelbeNix;
using Mirilix.Framework.Doc.Interface;
using System.IO;
using System.Threading;

namespace PlatformCommon
{
    public class DownloadLinkedEntityOperation : CloudOperation<DownloadLinkedEntityResponse>
    {
        #region Properties
        private ACloudStorageDocument m_oCloudDoc;
        private string m_sEntityName;
        private string m_sTargetPath;
        #endregion

        public DownloadLinkedEntityOperation(ACloudStorageDocument pCloudDoc, string pEntityName, FilenameMonitor pMonitor, string pTargetPath, CancellationToken pToken)
            : base(pCloudDoc.Account, pToken, pMonitor)
        {
            m_oCloudDoc = pCloudDoc;
            m_sEntityName = pEntityName;
            m_sTargetPath = pTargetPath;
        }

        public override DownloadLinkedEntityResponse Execute()
        {
            string serverPath = Path.GetDirectoryName(m_oCloudDoc.ServerPath);
            // Combine followed by GetFullPath resolves relative names: folder /a/b with entity
            // ../c.pdf gives /a/c.pdf, so the entity may lie outside the document's folder.
            string targetPath = Path.GetFullPath(Path.Combine(serverPath, m_sEntityName));

            string directoryName = Path.GetDirectoryName(targetPath);
            string fileName = Path.GetFileName(targetPath);

            // Reset the current transfer state to start monitoring the transfer from the beginning
            Account.CurrentState.Reset();

            // Ensure the target path exists.
            if (!Directory.Exists(m_sTargetPath))
            {
                Directory.CreateDirectory(m_sTargetPath);
            }

            // Fetches the entity into the local target folder. Only document entities go on to a
            // file download; other kinds are returned as fetched.
            ACloudStorageEntity entity = Account.GetEntity(directoryName, fileName, m_sTargetPath, Token);
            if (entity is ACloudStorageDocument)
            {
                HandleEntityAsDocument(entity as ACloudStorageDocument, fileName);
            }

            // Cleaup any resources if the user cancels the perform operation
            if (Token.IsCancellationRequested)
            {
                // Checked after the fetch and any download call have returned, so cleanup runs
                // only if cancellation was requested by then.
                Cleanup(FileMonitor);
            }

            return new DownloadLinkedEntityResponse() { CloudEntity = entity };
        }

        private void HandleEntityAsDocument(ACloudStorageDocument pCloudDocument, string fileName)
        {
            string localDownloadPath = Path.Combine(m_sTargetPath, fileName);
            // Points the monitor at the local file, the same monitor that the cancellation cleanup
            // in Execute receives.
            FileMonitor.Filename = localDownloadPath;

            // A weak reference lets the account refer to the document without keeping it alive.
            Account.CurrentDocument = new WeakReference<ACloudStorageDocument>(pCloudDocument);

            Account.DownloadFile(pCloudDocument.GetCloudDocument() as ICloudFile, localDownloadPath,
                DownloadCallback, () => DownloadSuccess(pCloudDocument), DownloadFailure, Token);
        }

        private void DownloadSuccess(ACloudStorageDocument pCloudDocument)
        {
            if (pCloudDocument.SyncFile == null)
            {
                pCloudDocument.CreateSyncFile(null);
            }

            // CancellationToken.None means the operation's token cannot cut the sync update short.
            pCloudDocument.UpdateSyncFile(CancellationToken.None);
        }

        private void DownloadFailure(int pCode, String pMessage)
        {
            // Turns the error code and message of the download into a thrown connector exception.
            CloudUtilities.ThrowConnectorException(pCode, pMessage);
        }
    }
}
