/*
 * Uploads a file from the local data store to a server folder, taking the local path from the
 * server path under DataStoreLocation. Progress goes to the progress dispatcher, and cancellation
 * is passed back through the progress arguments. The failure callback only records the code and
 * message; Execute throws afterwards when that code is an HTTP error status.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using System;
    using System.IO;
    using System.Threading;

    using TelbeNix;

    public class UploadFileOperationResponse : CloudOperationResponse
    {
        public UploadFileOperationResponse()
            : base()
        {
        }
    }

    public class UploadCloudFileOperation : CloudOperation<UploadFileOperationResponse>
    {
        private ICloudEntry m_oParentDirectory;
        private string m_sFilename;

        public UploadCloudFileOperation(ACloudStorageAccount pAccount, ICloudEntry pParentDirectory, string pFileName, CancellationToken pToken) : base(pAccount, pToken)
        {
            m_sFilename = pFileName;
            m_oParentDirectory = pParentDirectory;
        }

        public override UploadFileOperationResponse Execute()
        {
            var fileName = Path.Combine(m_oParentDirectory.FullPath, m_sFilename);
            // Leading slashes are trimmed so Path.Combine keeps the data store root; e.g. parent
            // /Docs and name a.pdf give Docs/a.pdf under the store.
            if (fileName.StartsWith("/", StringComparison.InvariantCulture))
            {
                fileName = fileName.TrimStart(new char[] { '/' });
            }
            var localPath = Path.Combine(Account.DataStoreLocation, fileName);
            // 200 means success and stays unless the failure callback overwrites it.
            int statusCode = 200;
            string message = string.Empty;
            Account.UploadFile(m_oParentDirectory, m_sFilename, localPath,
                               (args) => FileOperationProgress(args),
                               (string msg) => { },
                               (int err, string msg) =>
                               {
                                   statusCode = err;
                                   message    = msg;
                               },
                               this.Token);

            if (WebUtilities.IsErrorHttpStatusCode(statusCode))
            {
                CloudUtilities.ThrowConnectorException(statusCode, message);
            }
            return null;
        }

        private void FileOperationProgress(UploadEventArgs pArgs)
        {
            pArgs.Cancel = Token.IsCancellationRequested;
            CloudOperationProgressDispatcher.OnProgressChanged(pArgs.PercentUploaded, ActivityKey);
        }
    }
}
