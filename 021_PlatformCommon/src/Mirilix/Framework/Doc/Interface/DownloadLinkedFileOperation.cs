/*
 * Downloads a file named relative to a cloud document's server folder into a local target folder.
 * The file is downloaded only when no local copy exists yet. On success the document's sync file
 * is created if it is missing and then updated; on failure a connector exception is thrown.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using System.IO;
    using System.Threading;

    using TelbeNix;

    public class DownloadLinkedFileOperation : CloudOperation<DownloadLinkedFileResponse>
    {
        private ACloudStorageDocument m_oDocument;
        private string                m_sFilename;
        private string                m_sTargetPath;

        public DownloadLinkedFileOperation(ACloudStorageDocument pCloudDocument, string pFileName, FilenameMonitor pMonitor, string pTargetPath, CancellationToken pToken) : base(pCloudDocument.Account, pToken, pMonitor)
        {
            m_oDocument = pCloudDocument;
            m_sFilename = pFileName;
            m_sTargetPath = pTargetPath;
        }

        public override DownloadLinkedFileResponse Execute()
        {
            var sDocumentFolder = Path.GetDirectoryName(m_oDocument.ServerPath);
            var sLinkedFile     = Path.Combine(sDocumentFolder, m_sFilename);
            // GetFullPath collapses relative segments: on a /-rooted file system, folder /A/B with
            // name ../img.png resolves to /A/img.png.
            sLinkedFile = Path.GetFullPath(sLinkedFile);

            // decompose path
            var pathToFile = Path.GetDirectoryName(sLinkedFile);
            var fileName   = Path.GetFileName(sLinkedFile);

            this.Account.CurrentState.Reset();

            if (!Directory.Exists(m_sTargetPath))
            {
                Directory.CreateDirectory(m_sTargetPath);
            }

            // collect files
            var cloudDoc = Account.GetDocument(pathToFile, fileName, m_sTargetPath, Token);
            // IsDirectory is set false before GetCloudDocument, which for ShareFileDocument then
            // builds a file entry rather than a directory entry.
            cloudDoc.IsDirectory = false;

            // download the files
            var pathToLocalFile = Path.Combine(m_sTargetPath, fileName);
            // An existing local file is not downloaded again, so neither DownloadSuccess nor the
            // sync file update runs for it.
            if (!File.Exists(pathToLocalFile))
            {
                this.FileMonitor.Filename = pathToLocalFile;

                Account.DownloadFile(cloudDoc.GetCloudDocument() as ICloudFile, pathToLocalFile, DownloadCallback, () => DownloadSuccess(cloudDoc), DownloadFailure, Token);
            }

            // On cancellation the monitor is cleaned up, but a response holding the document is
            // still returned.
            if (Token.IsCancellationRequested)
            {
                CloudOperation<DownloadLinkedFileResponse>.Cleanup(this.FileMonitor);
            }
            return new DownloadLinkedFileResponse() { CloudDocument = cloudDoc };
        }

        private void DownloadSuccess(ACloudStorageDocument pCloudDoc)
        {
            if (pCloudDoc.SyncFile == null)
            {
                pCloudDoc.CreateSyncFile(null);
            }
            pCloudDoc.UpdateSyncFile(CancellationToken.None);
        }

        private void DownloadFailure(int pCode, string pMessage)
        {
            var sMessage = string.Format("Error in DownloadDocument ({0}): {1}", pCode, pMessage);
            CloudUtilities.ThrowConnectorException(pCode, pMessage);
        }
    }
}
