/*
 * Walks a cloud storage tree depth first and queues a sync operation on the shared SyncManager for
 * each folder and file that needs one. Visit sends directories through the account's GetDocuments
 * listing into VisitDirectory, which analyzes the folder, stores its contents and then calls Visit
 * again for each entry. Files that are not excluded go to AnalyzeFile. AnalyzeFile and
 * DetermineOperation compare checkout state, modification dates, connection flags and the conflict
 * policy to choose an operation, where NullOperation means nothing to do. Each queued file
 * operation also adds the file's size to SyncManager.SyncSize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Mirilix.Apple;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync.Operation;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync
{
    class SyncVisitor
    {
        public SyncVisitor()
        {
        }

        /// <summary>
        /// A directory's own exclusion is checked later, in VisitDirectory. A file that is excluded
        /// is skipped here with no operation queued.
        /// </summary>
        public void Visit(ACloudStorageDocument pElement, ISyncFile pSyncFile, ISyncConnection pSyncConnection, CancellationToken pToken)
        {
            if (pElement.IsDirectory)
            {
                SyncManager.UpdateStatus(string.Format(Resources.AnalyzingItemStatusMessage, pElement.ServerPath));

                var getDocumentsInfo = new GetDocumentsParameters
                                           {
                                               Document = pElement,
                                               Token = pToken,
                                               Mode = CloudStorageMode.HideMissingPagesAndProjects,
                                               Extensions = new HashSet<string>(),
                                               SortOrder = SortOrder.None,
                                               Folder = pElement.ServerPath
                                           };
                
                // The listing can come back null. VisitDirectory reads null as an unreachable
                // folder and passes it to HandleCloudException.
                var folderInfo = pElement.Account.GetDocuments(getDocumentsInfo);
                VisitDirectory(folderInfo, pElement, pSyncFile, pSyncConnection, pToken);
            }
            else
            {
                SyncExclusionType syncFileType = Redline.Core.SyncManager.DataStore.IsExcluded(pElement);

                if (syncFileType == SyncExclusionType.None)
                {
                    AnalyzeFile(pElement, pSyncFile, pSyncConnection, pToken);
                }
            }
        }

        /// <summary>
        /// Steps run in a fixed order: analyze the folder itself, record its listing in the data
        /// store, then visit the entries. An excluded directory is skipped together with its whole
        /// subtree.
        /// </summary>
        public void VisitDirectory(ACloudStorageFolder pFolderContents, ACloudStorageDocument pDirectory, ISyncFile pSyncFile, ISyncConnection pConnection, CancellationToken pToken)
        {
            if (pFolderContents != null)
            {
                var exclusionType = Redline.Core.SyncManager.DataStore.IsExcluded(pDirectory);

                if (exclusionType == SyncExclusionType.None)
                {
                    AnalyzeDirectory(pDirectory, pSyncFile, pConnection, pToken);

                    Redline.Core.SyncManager.AddFolderToDataStore(pConnection, pSyncFile, pFolderContents, pToken);

                    VisitEntries(pConnection, pDirectory.Account, pFolderContents, pToken);
                }
            }
            else
            {
                HandleCloudException(pDirectory, pConnection, pToken);
            }
        }

        /// <summary>
        /// If no local copy exists, an AddOperation is queued. If the file exists locally, a
        /// missing sync record is first rebuilt, and then the dirty and clean cases split.
        /// </summary>
        void AnalyzeFile(ACloudStorageDocument pElement, ISyncFile pSyncFile, ISyncConnection pSyncConnection, CancellationToken pToken)
        {
            if (!File.Exists(pElement.FullLocalFile))
            {
                // The size is determined before FileSize is read into SyncSize two lines below.
                pElement.Account.DetermineFileSize(pElement);

                ISyncOperation syncFileOperation = new AddOperation(pSyncConnection, pElement, pToken);

                Redline.Core.SyncManager.AddOperation(syncFileOperation);
                Redline.Core.SyncManager.SyncSize += pElement.FileSize + pElement.TileSize;
            }
            else
            {
                // if we are missing the sync file, let's fix that.  This is the one case
                // where we haven't downloaded a document, so we create the sync file here.
                if (pSyncFile == null)
                {
                    pSyncFile = RepairSyncFile(pElement);
                }

                // if the file is dirty, don't check for anything else - just warn the user
                // about the dirty file.  Since an operation is included in this check, don't
                // add anything (or keep everything going).
                if (pElement.IsDirty)
                {
                    ISyncOperation op = null;

                    if (pSyncFile != null)
                    {
                        op = DetermineOperation(pSyncConnection, pSyncFile, pElement, pToken);
                    }

                    // A warning is queued only when DetermineOperation finds real work. If no sync
                    // file could be had, op stays null and no warning is raised. The dirty file's
                    // own operation is never queued here.
                    bool decideIfDirtyWarningIsNeeded = op != null && op is NullOperation == false;

                    if (decideIfDirtyWarningIsNeeded)
                    {
                        DirtyFileWarningOperation syncFileOperation = new DirtyFileWarningOperation(pElement, pSyncFile, pSyncConnection, pToken);

                        Redline.Core.SyncManager.AddOperation(syncFileOperation);
                    }
                }
                else
                {
                    // If we didn't make a syncfile, we create it and just upload the file to the cloud.
                    var operation = pSyncFile != null ? DetermineOperation(pSyncConnection, pSyncFile, pElement, pToken) : new AddOperation(pSyncConnection, pElement, pToken);

                    // A NullOperation leaves both the queue and SyncSize unchanged.
                    if (operation is not NullOperation)
                    {
                        Redline.Core.SyncManager.SyncSize += pElement.FileSize + pElement.TileSize;
                        Redline.Core.SyncManager.AddOperation(operation);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a fresh sync record on the element and marks it New, which is the state
        /// AnalyzeDirectory and DetermineOperation treat as a pending create or upload. It then
        /// saves the record to the data store and returns the element's new SyncFile.
        /// </summary>
        public ISyncFile RepairSyncFile(ACloudStorageDocument pElement)
        {
            pElement.CreateSyncFile(null);
            pElement.SyncFile.FileState = FileStateType.New;

            Redline.Core.SyncManager.DataStore.Update(pElement.SyncFile);

            return pElement.SyncFile;
        }

        /// <summary>
        /// A New folder gets a CreateFolderSyncOperation. A folder deleted on the server is removed
        /// locally only if the connection allows local deletes. In any other case nothing is
        /// queued, and changes inside the folder are handled entry by entry.
        /// </summary>
        void AnalyzeDirectory(ACloudStorageDocument pElement, ISyncFile pSyncFile, ISyncConnection pSyncConnection, CancellationToken pToken)
        {
            if (pSyncFile == null) // Only happens on the first time a directory is downloaded, recreating lost sync file information
            {
                pSyncFile = RepairSyncFile(pElement);
            }

            if (pSyncFile != null)
            {
                #region Download and Upload Operations

                if (pSyncFile.FileState == FileStateType.New)
                {
                    Redline.Core.SyncManager.AddOperation(new CreateFolderSyncOperation(pElement, pToken, pSyncConnection));
                }
                else if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.Deleted &&
                         pSyncConnection.DeleteLocalFiles)
                {
                    Redline.Core.SyncManager.AddOperation(new DeleteOperation(pSyncConnection, pSyncFile, new DirectoryInfo(pElement.FullLocalFile), pElement, pToken));
                }
                #endregion
            }
        }

        /// <summary>
        /// Returns at once if the work is cancelled or the listing has no Folder. The loop stops
        /// partway if cancellation or offline mode occurs, and operations already queued for
        /// earlier entries stay queued.
        /// </summary>
        void VisitEntries(ISyncConnection pSyncConnection, ACloudStorageAccount pAccount, ACloudStorageFolder pDocuments, CancellationToken pToken)
        {
            if (pToken.IsCancellationRequested || pDocuments.Folder == null)
            {
                return;
            }

            foreach (var element in pDocuments.Contents)
            {
                if (pToken.IsCancellationRequested || pAccount.IsOffline)
                {
                    break;
                }

                // An entry that has never been synced can have no record. In that case the file
                // and directory analysis rebuilds one through RepairSyncFile.
                var syncFile = Redline.Core.SyncManager.DataStore.FindFile(element);

                Visit(element, syncFile, pSyncConnection, pToken);
            }
        }

        public void HandleCloudException(ACloudStorageDocument pDocument, ISyncConnection pSyncConnection, CancellationToken pToken)
        {
            // if we get here, the document that we tried to open no longer exists on the server.

            // only check if we hit a 404 doesn't exist, not if the account is "gone" (4xx), this will remove synced files if the folder is missing.
            ACloudStorageAccount account = pDocument.Account;
            // Only a 404 leads to removing the connection's synced data. Any other error leaves
            // the account state and local files untouched.
            if (account.CurrentState.HadErrorHttp404)
            {
                CloudUtilities.ClearExceptionState(account);
                Redline.Core.SyncManager.RemoveDeletedConnection(pDocument, pSyncConnection, pToken);
            }
        }

        /// <summary>
        /// Checks run in priority order. A server delete comes first, then server changes, then
        /// local changes, then a New record waiting to upload. Example of the delete case: local
        /// edit at 10:05 UTC and server date 10:00 UTC gives a conflict. If local is not newer, the
        /// file is deleted when DeleteLocalFiles is set, and otherwise nothing happens.
        /// </summary>
        ISyncOperation DetermineOperation(ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageDocument pDocument, CancellationToken pToken)
        {
            if (pToken.IsCancellationRequested)
            {
                return new NullOperation();
            }

            // Both dates are converted to UTC so this comparison and the one in DetermineFileState
            // use the same time base.
            DateTime localModified = pSyncFile.LocalModificationDate.ToUniversalTime();
            DateTime serverModified = pSyncFile.ServerModificationDate.ToUniversalTime();

            if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.Deleted)
            {
                if (localModified > serverModified)
                {
                    return GetConflictOperation(pSyncConnection, pSyncFile, pDocument, pToken);
                }
                else if(pSyncConnection.DeleteLocalFiles)
                {
                    return new DeleteOperation(pSyncConnection, pSyncFile, GetFileSystemInfo(pDocument), pDocument, pToken);
                }
                else
                {
                    return new NullOperation();
                }
            }

            bool localModificationDetected;
            bool serverModificationDetected;

            // The account sets the two flags that drive the branches below.
            pDocument.Account.DetermineFileState(localModified, serverModified, pSyncConnection, pSyncFile, pDocument, pToken, out localModificationDetected, out serverModificationDetected);

            if (serverModificationDetected)
            {
                if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutOffline)
                {
                    return new CheckinConflictOperation(pDocument, pSyncFile, pSyncConnection, pToken);
                }
                else
                {
                    // A change on both sides is a conflict, while a server-only change downloads.
                    return (localModificationDetected ? GetConflictOperation(pSyncConnection, pSyncFile, pDocument, pToken) : new DownloadOperation(pSyncConnection, pDocument, pToken, pSyncFile));
                }
            }
            else if (localModificationDetected && pSyncConnection.DownloadOnly == false)
            {
                return DetermineModifiedLocalSyncOperation(pSyncConnection, pSyncFile, pDocument, pToken);
            }
            else if (pSyncFile != null && pSyncFile.FileState == FileStateType.New && !pSyncConnection.DownloadOnly)
            {
                return new UploadOperation(pSyncConnection, pDocument, pToken, pSyncFile);
            }

            return new NullOperation();
        }

        /// <summary>
        /// Returns a DirectoryInfo for directories and a FileInfo otherwise, both pointing at the
        /// local path.
        /// </summary>
        public static FileSystemInfo GetFileSystemInfo(ACloudStorageDocument pDocument)
        {
            return pDocument.IsDirectory ? (FileSystemInfo)new DirectoryInfo(pDocument.FullLocalFile) : new FileInfo(pDocument.FullLocalFile);
        }

        /// <summary>
        /// A FileModifiedConflict the SyncManager has already resolved is used first. A local-only
        /// file never uploaded is simply uploaded, since no server copy exists to conflict with.
        /// Otherwise the connection's policy decides. The result is marked resolved for every
        /// policy except None, so only None leaves the conflict for the user.
        /// </summary>
        ISyncOperation GetConflictOperation(ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageDocument pDocument, CancellationToken pToken)
        {
            ISyncOperation conflictOperation = Redline.Core.SyncManager.GetResolvedOperation(pDocument, SyncCategoryType.FileModifiedConflict);

            if (conflictOperation != null)
            {
                return conflictOperation;
            }

            if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.NotUploadedToServer && pDocument.IsLocalOnly)
            {
                return new UploadOperation(pSyncConnection, pDocument, pToken, pSyncFile);
            }

            var syncOperation = GetOperationFromPolicy(pSyncConnection, pSyncFile, pDocument, pToken);
            syncOperation.ConflictResolved = pSyncConnection.ConflictPolicy != SyncConflictPolicyType.None;

            return syncOperation;
        }

        /// <summary>
        /// Maps each conflict policy to its operation. An unknown policy value yields a
        /// NullOperation.
        /// </summary>
        static ISyncOperation GetOperationFromPolicy(
            ISyncConnection pSyncConnection,
            ISyncFile pSyncFile,
            ACloudStorageDocument pDocument,
            CancellationToken pToken)
        {
            switch (pSyncConnection.ConflictPolicy)
            {
                case SyncConflictPolicyType.None:
                    return new FileModifiedConflictOperation(pDocument, pSyncFile, pSyncConnection, pToken);
                case SyncConflictPolicyType.KeepBoth:
                    return new KeepBothOperation(pSyncConnection, pDocument, pToken, pSyncFile);
                case SyncConflictPolicyType.AlwaysUpload:
                    return new UploadOperation(pSyncConnection, pDocument, pToken, pSyncFile);
                case SyncConflictPolicyType.AlwaysDownload:
                    return new DownloadOperation(pSyncConnection, pDocument, pToken, pSyncFile);
                default:
                    return new NullOperation();
            }
        }

        /// <summary>
        /// A file checked out by this user, or checked out offline, needs a check-in: a check-in
        /// the SyncManager has already resolved is used if present, and otherwise a
        /// CheckinConflictOperation is returned. Any other local change is uploaded.
        /// </summary>
        ISyncOperation DetermineModifiedLocalSyncOperation(ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageDocument pDocument, CancellationToken pToken)
        {
            if (pToken.IsCancellationRequested)
            {
                return new NullOperation();
            }

            if (pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutByMe ||
                pSyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.CheckedOutOffline)
            {
                ISyncOperation operation = Redline.Core.SyncManager.GetResolvedOperation(pDocument, SyncCategoryType.Checkin);

                return operation ?? new CheckinConflictOperation(pDocument, pSyncFile, pSyncConnection, pToken);
            }

            return new UploadOperation(pSyncConnection, pDocument, pToken, pSyncFile);
        }
    }
}
