/*
 * Contract for the service that runs cloud sync. It registers and removes sync connections, finds
 * connections and tracked files from a cloud document or a path, and starts, cancels or suspends a
 * sync for one account. During a run it exposes the current operation, an operations collection,
 * state, size and a data store, and it accepts added operations and exceptions. Further members
 * set download-only, delete-local and the conflict policy, check checkouts on other devices, and
 * build cloud documents from sync file records.
 */
namespace Mirilix.PDF.Sync
{
    using Apple.PDF;
    using Mirilix.Core.Sync;
    using Mirilix.Framework.Doc.Interface;
    using Mirilix.PDF.Sync.Operation;
    using Foundation.Core.FileAccess;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public interface ISyncManager
    {
        void RegisterSync(ISyncConnection pSyncEntity);

        void RemoveSync(ISyncConnection pSyncEntity);

        ISyncConnection FindSyncEntity(ACloudStorageDocument pDocument);

        ISyncConnection FindParent(ISyncConnection pChild);

        ISyncConnection FindParent(ACloudStorageDocument pDocument);

        ISyncFile FindFile(ACloudStorageDocument pDocument);

        /// <summary>
        /// Looks a file up by path, name and account hash instead of by document.
        /// </summary>
        ISyncFile FindFile(string pPath, string pName, string pAccountHash);

        /// <summary>
        /// pPreview defaults to false; a C# optional default is compiled into each caller, so
        /// changing it reaches callers only when they are rebuilt.
        /// </summary>
        void Sync(ACloudStorageAccount pAccount, List<ISyncConnection> pSyncConnections, Action pPostReauthenticateAction, bool pPreview = false);

        void Cancel();

        void Suspend();

        int GetConnectionCount(ACloudStorageAccount pAccount);

        int SyncCount { get; }

        ISyncDataStore DataStore { get; }

        ISyncState State { get; }

        bool IsRunning { get; }

        bool IsPreview { get; set; }

        SyncOperations SyncOperations { get; }

        void AddException(ISyncOperation pOperation);

        void RemoveFilesAssociatedWithAccount(ACloudStorageAccount pAccount, AccountRemovalType pType);

        bool IsDownloadOnly(ACloudStorageDocument pDocument);

        bool IsSkipped(List<ISyncConnection> pSkipList, ISyncConnection pSyncConnection, ACloudStorageAccount pAccount);

        void UpdateModifiedSyncFile(ACloudStorageDocument pDocument);

        void CheckIfCheckedOutOnAnotherDevice(ACloudStorageDocument pDocument);

        void PresentCheckedOutOnAnotherDeviceAlert(string pFileName);

        void SetDownloadOnly(bool pDownloadOnly);

        void SetDeleteLocal(bool pDeleteLocal);

        void SetConflictPolicy(SyncConflictPolicyType pConflictPolicy);

        List<ISyncConnection> CachedSyncConnections { get; }

        /// <summary>
        /// Takes a cancellation token and an optional resolution that is null by default, and
        /// returns a bool.
        /// </summary>
        bool Invalidate(ACloudStorageDocument pDocument, CancellationToken pToken, ISyncResolution pResolution = null);

        ISyncOperation CurrentOperation { get; }

        void AddOperation(ISyncOperation pOperation);

        long SyncSize { get; set; }

        void RemoveDeletedConnection(ACloudStorageDocument pDocument, ISyncConnection pSyncConnection, CancellationToken pToken);

        ISyncOperation GetResolvedOperation(ACloudStorageDocument pDocument, SyncCategoryType pType);

        void AddFolderToDataStore(ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageFolder pFolder, CancellationToken pToken);

        void KickoffBackgroundAnalyze();

        ACloudStorageDocument CreateCloudDocument(ISyncFile pSyncFile);

        ACloudStorageDocument CreateCloudDocument(ISyncFile pSyncFile, ACloudStorageAccount pAccount);
    }
}
