/*
 * Declares what a cloud storage backend offers: looking up entries, listing directories,
 * downloading, uploading, creating folders and deleting, plus the ExecutionType choice between
 * asynchronous and synchronous running. Every operation reports through callbacks instead of a
 * return value, with a success action and a failure action that receives an integer code and a
 * message. Each operation also takes a CancellationToken. The Executor property exposes the
 * IConnectorExecutor behind these operations.
 */
using System;
using System.Threading;

namespace TelbeNix
{
    /// <summary>
    /// Async is 0, so it is the default value of an unset ExecutionType.
    /// </summary>
    public enum ExecutionType
    {
        Async = 0,
        Sync
    }

    public interface ICloudConnector
    {
        IConnectorExecutor Executor
        {
            get;
        }

        void GetEntity(string pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken);

        void GetEntity(ICloudEntry pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken);

        void GetRootDirectory(Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken);

        void GetDirectory(ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken);

        void GetFile(string pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken);

        void GetFile(ICloudFile pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken);

        void DownloadFile(ICloudFile pFile, string pSaveLocation, Action<DownloadEventArgs> pDownloadCallback,
                          Action pComplete, Action<int, string> pError, CancellationToken pToken);

        void UploadFile(ICloudEntry pParentDirectory, string pFileName, string pLocalFile, Action<UploadEventArgs> pUploadCallback,
                              Action<string> pComplete, Action<int, string> pError, CancellationToken pToken);

        void CreateFolder(ICloudDirectory pParentDirectory, string pFolderName, Action<ICloudDirectory> pComplete, Action<int, string> pError, CancellationToken pToken);

        void DeleteFolder(ICloudEntry pFile, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken);

        void DeleteFile(ICloudEntry pFile, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken);
    }
}
