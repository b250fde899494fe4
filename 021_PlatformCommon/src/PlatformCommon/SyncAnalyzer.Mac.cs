/*
 * Decides the sync state of one cloud document from its local presence, its checkout state and its
 * local and server modification times. The checks run in a fixed order and the first match wins:
 * missing local copy, server deletion, new unrevised file, and then the local-modified and
 * out-of-date results that the account works out in DetermineFileState.
 */
using System;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;
using System.IO;
using System.Threading;

namespace PlatformCommon
{
    /// <summary>
    /// This class has the code for determining sync states of documents and files.
    /// </summary>
    public static class SyncAnalyzer
    {
        public static SyncStateType DetermineSyncState(ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageDocument pDocument, CancellationToken pToken)
        {
            var localMissing = !pDocument.IsDirectory && !System.IO.File.Exists(pDocument.FullLocalFile);
            var localDirMissing = pDocument.IsDirectory && !Directory.Exists(pDocument.FullLocalFile);
            if (localMissing || localDirMissing)
            {
                return SyncStateType.PendingDownload;
            }

            // Both times are converted to UTC so the comparisons here and in DetermineFileState
            // share one basis.
            DateTime localTime = pSyncFile.LocalModificationDate.ToUniversalTime(); // UTC time
            DateTime serverTime = pSyncFile.ServerModificationDate.ToUniversalTime(); // UTC time

            if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.Deleted)
            {
                // A local copy changed after the server-side deletion, for example one minute
                // later, is a conflict rather than a delete.
                if (localTime > serverTime)
                {
                    return SyncStateType.Conflict;
                }

                return pSyncConnection.DeleteLocalFiles ? SyncStateType.Ignore : SyncStateType.PendingDelete;
            }

            // This check reads the document's own SyncFile. A New file with an empty revision
            // reports Added before any time comparison.
            if (pDocument.SyncFile.FileState == FileStateType.New && string.IsNullOrEmpty(pDocument.SyncFile.Revision))
            {
                return SyncStateType.Added;
            }

            bool outOfDate;
            bool localModified;
            pDocument.Account.DetermineFileState(localTime, serverTime, pSyncConnection, pSyncFile, pDocument, pToken, out outOfDate, out localModified);

            if (localModified)
            {
                // An offline checkout with local changes is a conflict whether or not the file is
                // out of date.
                if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutOffline)
                {
                    return SyncStateType.Conflict;
                }
                return outOfDate ? GetConflictOperation(pSyncFile, pDocument) : SyncStateType.PendingDownload;
            }
            // On a download-only connection this check and the next upload check are skipped, so
            // such files end as Ready.
            if (outOfDate && !pSyncConnection.DownloadOnly)
            {
                if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutByMe ||
                    pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutOffline)
                {
                    return SyncStateType.Ready;
                }

                return SyncStateType.PendingUpload;
            }
            if (pSyncFile != null && pSyncFile.FileState == FileStateType.New && !pSyncConnection.DownloadOnly)
            {
                return SyncStateType.PendingUpload;
            }

            return SyncStateType.Ready;
        }

        /// <summary>
        /// Called only when the file is both locally modified and out of date. Upload wins only for
        /// a file in the NotUploadedToServer state that is local-only.
        /// </summary>
        private static SyncStateType GetConflictOperation(ISyncFile pSyncFile, ACloudStorageDocument pDocument)
        {
            if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.NotUploadedToServer && pDocument.IsLocalOnly)
            {
                return SyncStateType.PendingUpload;
            }
            return SyncStateType.Conflict;
        }
    }

}
