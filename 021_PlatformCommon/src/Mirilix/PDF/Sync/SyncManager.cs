/*
 * Coordinates cloud-storage synchronization for the PDF app: it scans sync connections into queued
 * operations, checks disk space, runs the operations and records the last sync time. Sync drives
 * each run in order: GetSyncOperations picks or resets the operation set, PerformSync and
 * ProcessEntity walk connections into SyncVisitor, and ExecuteOperations runs what was queued
 * before FinishSync reports the result. A preview run fills a separate collection, which a later
 * real run adopts instead of scanning again. State, the cancellation token source, the active
 * account and the resolved-conflict list are shared across these steps. Static events and their Do
 * methods let other code follow progress and report scan results back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using SelleTro.Message;
using Mirilix.PDF.Reactive;
using Mirilix.Apple.Resources;
using Mirilix.Apple.PDF;
using Mirilix.Core;
using Mirilix.Core.PDF;
using Mirilix.Core.PDF.Publisher;
using Mirilix.Core.PDF.Database;
using Mirilix.Core.PDF.Errors;
using Mirilix.Core.PDF.Serialization;
using Mirilix.Core.PDF.ExtendedResources;
using Mirilix.Core.Sync;
using Mirilix.DIContainer;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;
using Mirilix.PDF.Sync.Operation;
using Mirilix.PDF.Util;
using Mirilix.PDF.Dispatchers.Redline;
using Mirilix.PDF.Errors.Redline;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync
{
    /// <summary>
    /// Keeps two operation sets, one for previews and one for real runs; which one callers see
    /// depends on IsPreview.
    /// </summary>
    public class SyncManager : ISyncManager
    {
        public delegate void SyncFinishedHandler(bool pHadExceptions, bool pHadConflicts);
        public delegate void SyncEventHandler();
        public delegate void SyncModelEventHandler(ISyncOperation pOperation);
        public delegate void SyncStateEventHandler(SyncStateType pOldState, SyncStateType pNewState);
        public delegate void SyncOperationCollectionEventHandler(NotifyCollectionChangedAction pAction, ISyncOperation pOperation);
        public delegate void SyncStatusUpdateHandler(ISyncStatus pStatus);

        public static event SyncEventHandler OnSyncScanningStarted;
        public static event SyncEventHandler OnSyncScanningEnded;
        public static event SyncModelEventHandler OnOperationScanStarted;
        public static event SyncModelEventHandler OnOperationScanFinished;
        public static event SyncModelEventHandler OnSyncFileStarted;
        public static event SyncModelEventHandler OnSyncFileFinished;
        public static event SyncEventHandler OnSyncStarted;
        public static event SyncFinishedHandler OnSyncFinished;
        public static event SyncEventHandler OnSyncCanceled;
        public static event SyncStateEventHandler OnSyncStateChanged;
        public static event SyncStatusUpdateHandler OnSyncStatusUpdated;
        public static event SyncOperationCollectionEventHandler OnSyncOperationCollectionChanged;
        public static event SyncEventHandler OnSyncDataStoreUpdated;
        public static event SyncModelEventHandler OnSyncConflictResolved;
        public static event SyncEventHandler OnSyncStoppedForConflicts;

        /// <summary>
        /// Headroom kept free on disk: IsSpaceAvailable only passes when SyncSize fits in the
        /// available space minus this amount.
        /// </summary>
        private const int SYNC_AVAILABLE_SPACE_BUFFER = 512000;
        /// <summary>
        /// Evaluated once, when the type is first used: the app data folder joined with CloudData
        /// and SyncConnections.
        /// </summary>
        public static readonly string SYNC_CONNECTION_DIRECTORY = Path.Combine(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(Mirilix.Core.Utilities.IO.BBFolders.AppData).DirectoryPath, "CloudData", "SyncConnections");
        public const string SYNC_METADATA_FILE_EXTENSION = ".bsmx";
        public const string SYNC_METADATA_FILE_PATTERN = "*" + SYNC_METADATA_FILE_EXTENSION;

        /// <summary>
        /// Serial task queue passed to the background analyze job so each account's analysis runs
        /// on it.
        /// </summary>
        private SelleTro.Tasks.IQueue _Queue = Mirilix.Framework.Redline.Factory.TaskFactory.CreateQueue("com.mirilix.sync");
        /// <summary>
        /// Replaced by a new source at the start of every Sync; Cancel signals whichever source is
        /// current.
        /// </summary>
        private CancellationTokenSource m_oTokenSource;
        private SyncOperationConductor m_oConductor;
        private ISyncDataStore m_oDataStore;
        private SyncOperations m_oOperations;
        /// <summary>
        /// Filled while IsPreview is true; a later real run takes it over as m_oOperations so the
        /// scan is not repeated.
        /// </summary>
        private SyncOperations m_oPreview;
        private List<ISyncOperation> m_oExceptions;
        /// <summary>
        /// Operations whose conflicts were resolved, grouped by category; cleared once the scan in
        /// Sync ends and on Cancel.
        /// </summary>
        private SyncOperations m_oResolvedConflicts;
        /// <summary>
        /// Stored by Sync and handed to the authenticator when a file lookup fails because the
        /// account's token was revoked.
        /// </summary>
        private Action m_oPostReauthenticateAction;
        private ACloudStorageAccount m_oActiveAccount;
        private SyncVisitor m_oSyncVisitor;

        /// <summary>
        /// Created on the first BackGroundAnalyze call and then reused for every later account.
        /// </summary>
        private BackgroundAnalyzeJob _backgroundAnalyzeJob = null;

        /// <summary>
        /// Running total of bytes to transfer, compared against free disk space and shown in
        /// progress and preview messages.
        /// </summary>
        public long SyncSize { get; set; }

        /// <summary>
        /// The manager starts in the Ready state. Because OnSyncConflictResolved is static, each
        /// instance created adds its own handler to it.
        /// </summary>
        public SyncManager(ISyncDataStore pDataStore)
        {
            m_oConductor = new SyncOperationConductor();
            m_oDataStore = pDataStore;
            m_oOperations = new SyncOperations();
            m_oPreview = new SyncOperations();
            m_oExceptions = new List<ISyncOperation>();
            State = new SyncState();
            State.StateType = SyncStateType.Ready;
            m_oResolvedConflicts = new SyncOperations();
            m_oSyncVisitor = new SyncVisitor();

            Redline.Core.Documents.OnDocSave += Documents_OnDocSave;
            Redline.Core.Documents.OnDocOpened += HandleOnDocOpened;
            Redline.Core.Documents.OnDocDirty += HandleOnDocDirty;
            OnSyncConflictResolved += HandleOnSyncConflictResolved;
        }

        /// <summary>
        /// Opening a cloud document checks whether its checkout belongs to another device.
        /// </summary>
        private void HandleOnDocOpened(Document pDocument)
        {
            var lDocument = pDocument.DMSDocument as ACloudStorageDocument;
            if (lDocument != null)
            {
                CheckIfCheckedOutOnAnotherDevice(lDocument);
            }
        }

        /// <summary>
        /// Editing a document during a run cancels its operation if it is executing right now, so
        /// the sync does not overwrite the edit. Queued operations are left alone here; ShouldSkip
        /// passes over dirty documents later.
        /// </summary>
        private void HandleOnDocDirty(Document pDocument)
        {
            var lDocument = pDocument.DMSDocument as ACloudStorageDocument;
            if (lDocument == null)
            {
                return;
            }

            if (IsRunning)
            {
                var lOperation = m_oOperations.Find(lDocument);
                if (lOperation != null && lOperation.State == SyncOperationState.Executing)
                {
                    lOperation.Cancel();
                }
            }
        }

        /// <summary>
        /// Records the resolved operation under its category so GetResolvedOperation can find it
        /// during the next scan.
        /// </summary>
        private void HandleOnSyncConflictResolved(ISyncOperation pOperation)
        {
            m_oResolvedConflicts.Add(pOperation.Category.CategoryType, pOperation);
        }

        /// <summary>
        /// DocumentsFolderDocument saves are excluded; every other cloud document save refreshes
        /// its modified-sync-file record.
        /// </summary>
        void Documents_OnDocSave(Document pDocument)
        {
            var lDocument = pDocument.DMSDocument as ACloudStorageDocument;
            if (lDocument != null && !(lDocument is DocumentsFolderDocument))
            {
                UpdateModifiedSyncFile(lDocument);
            }
        }

        public void UpdateModifiedSyncFile(Mirilix.Framework.Doc.Interface.ACloudStorageDocument pDocument)
        {
            pDocument.UpdateModifiedSyncFile();
        }

        public SyncOperationConductor Conductor { get { return m_oConductor; } }

        public ISyncDataStore DataStore { get { return m_oDataStore; } }

        public ISyncState State { get; private set; }

        /// <summary>
        /// Any state other than Ready, including Scanning, Executing and Exception, counts as
        /// running.
        /// </summary>
        public bool IsRunning { get { return State.StateType != SyncStateType.Ready; } }
        
        public bool IsPreview { get; set; }

        /// <summary>
        /// Returns the preview set or the real set, depending on IsPreview at the moment of the
        /// call.
        /// </summary>
        public SyncOperations SyncOperations
        {
            get { return ActiveSyncOperations(); }
        }

        public List<ISyncOperation> Exceptions { get { return m_oExceptions; } }

        private SyncOperations ActiveSyncOperations()
        {
            return IsPreview ? m_oPreview : m_oOperations;
        }

        /// <summary>
        /// Adds to whichever set is active, so during a preview scan new operations go into
        /// m_oPreview.
        /// </summary>
        public void AddOperation(ISyncOperation pOperation)
        {
            SyncOperations.Add(pOperation);
        }

        public static void DoSyncScanningStarted()
        {
            OnSyncScanningStarted?.Invoke();
        }

        public static void DoSyncScanningEnded()
        {
            OnSyncScanningEnded?.Invoke();
        }

        public static void DoOperationScanStarted(ISyncOperation pOperation)
        {
            OnOperationScanStarted?.Invoke(pOperation);
        }

        public static void DoOperationScanFinished(ISyncOperation pOperation)
        {
            OnOperationScanFinished?.Invoke(pOperation);
        }

        public static void DoSyncFileStarted(ISyncOperation pOperation)
        {
            OnSyncFileStarted?.Invoke(pOperation);
        }

        public static void DoSyncFileFinished(ISyncOperation pOperation)
        {
            OnSyncFileFinished?.Invoke(pOperation);
        }

        public static void DoSyncStarted()
        {
            OnSyncStarted?.Invoke();
        }

        public static void DoSyncFinished(bool pHadExceptions, bool pHadConflicts)
        {
            OnSyncFinished?.Invoke(pHadExceptions, pHadConflicts);
        }

        public static void DoSyncCanceled()
        {
            OnSyncCanceled?.Invoke();
        }

        public static void DoSyncStateChanged(SyncStateType pOldState, SyncStateType pNewState)
        {
            OnSyncStateChanged?.Invoke(pOldState, pNewState);
        }

        public static void DoSyncStatusUpdated(ISyncStatus pStatus)
        {
            OnSyncStatusUpdated?.Invoke(pStatus);
        }

        /// <summary>
        /// The message is stored in CurrentStatusMessage before the event is raised, so code that
        /// subscribes later can still read the last status.
        /// </summary>
        public static void UpdateStatus(string pStatusMessage)
        {
            ISyncStatus lStatus = new SyncStatus(pStatusMessage);
            CurrentStatusMessage = pStatusMessage;
            DoSyncStatusUpdated(lStatus);
        }

        public static string CurrentStatusMessage { get; set; } = "Ready";

        public static void DoSyncOperationCollectionChanged(NotifyCollectionChangedAction pAction, ISyncOperation pOperation)
        {
            OnSyncOperationCollectionChanged?.Invoke(pAction, pOperation);
        }

        public static void DoSyncDataStoreUpdated()
        {
            OnSyncDataStoreUpdated?.Invoke();
        }

        public static void DoSyncConflictResolved(ISyncOperation pOperation)
        {
            OnSyncConflictResolved?.Invoke(pOperation);
        }

        public static void DoSyncStoppedForConflicts()
        {
            OnSyncStoppedForConflicts?.Invoke();
        }

        public void RegisterSync(ISyncConnection pSyncEntity)
        {
            DataStore.AddSyncEntity(pSyncEntity);

            DoSyncDataStoreUpdated();
        }

        /// <summary>
        /// The entity is removed on a background task, while the update event is raised right away
        /// on the calling thread.
        /// </summary>
        public void RemoveSync(ISyncConnection pSyncEntity)
        {
            Task.Run(() => { DataStore.RemoveSyncEntity(pSyncEntity); });

            DoSyncDataStoreUpdated();
        }

        public ISyncConnection FindSyncEntity(ACloudStorageDocument pDocument)
        {
            return DataStore.FindSyncEntity(pDocument);
        }

        public ISyncConnection FindParent(ISyncConnection pChild)
        {
            return DataStore.FindParent(pChild);
        }

        public ISyncConnection FindParent(ACloudStorageDocument pDocument)
        {
            return DataStore.FindParent(pDocument);
        }

        public ISyncFile FindFile(ACloudStorageDocument pDocument)
        {
            return DataStore.FindFile(pDocument);
        }

        public ISyncFile FindFile(string pPath, string pName, string pAccountHash)
        {
            return DataStore.FindFile(pPath, pName, pAccountHash);
        }

        public int GetConnectionCount(ACloudStorageAccount pAccount)
        {
            return DataStore.GetConnectionCount(pAccount);
        }

        /// <summary>
        /// Adds under a lock on the list itself.
        /// </summary>
        public void AddException(ISyncOperation pOperation)
        {
            lock (m_oExceptions)
            {
                m_oExceptions.Add(pOperation);
            }
        }

        /// <summary>
        /// Each sync file of the account is deleted from the store along with its
        /// modified-sync-file record. The account's connections are deleted after that, and
        /// listeners are told once at the end.
        /// </summary>
        public void RemoveFilesAssociatedWithAccount(ACloudStorageAccount pAccount, Mirilix.Foundation.Core.FileAccess.AccountRemovalType pType)
        {
            List<ISyncFile> lSyncFiles = DataStore.GetSyncFiles(pAccount);

            foreach (ISyncFile lSyncFile in lSyncFiles)
            {
                DataStore.Delete(lSyncFile);
                Mirilix.Framework.Redline.Factory.FileAccessFactory.FileAccessViewModel.DeleteModifiedSyncFile(lSyncFile);
            }

            List<ISyncConnection> lSyncConnections = DataStore.GetSyncConnections(pAccount);

            foreach (ISyncConnection lSyncConnection in lSyncConnections)
            {
                DataStore.Delete(lSyncConnection);
            }

            DoSyncDataStoreUpdated();
        }

        /// <summary>
        /// Compares the account hash case-sensitively, and path and name case-insensitively. The
        /// account comes from pAccount, not from pSyncConnection. For example, an entry with path
        /// Docs and name a.pdf matches a connection with path docs and name A.PDF under the same
        /// account.
        /// </summary>
        public bool IsSkipped(List<ISyncConnection> pSkipList, ISyncConnection pSyncConnection, ACloudStorageAccount pAccount)
        {
            return pSkipList.Exists(
                delegate(ISyncConnection syncConnection)
                {
                    if (0 == string.Compare(pAccount.Hash, syncConnection.AccountHash) &&
                        0 == string.Compare(syncConnection.Path, pSyncConnection.Path, true) &&
                        0 == string.Compare(syncConnection.Name, pSyncConnection.Name, true))
                    {
                        return true;
                    }
                    return false;
                });
        }

        /// <summary>
        /// A null account keeps the account already set, which is how Sync calls it. Cancellation
        /// is checked only between connections, so a connection that has started is scanned to the
        /// end.
        /// </summary>
        public void PerformSync(ACloudStorageAccount pAccount, List<ISyncConnection> pSyncConnections, CancellationToken pToken)
        {
            if (pAccount != null)
            {
                m_oActiveAccount = pAccount;
            }

            DoSyncScanningStarted();
            State.StateType = SyncStateType.Scanning;
            foreach (ISyncConnection lSyncConnection in pSyncConnections)
            {
                if (pToken.IsCancellationRequested)
                {
                    break;
                }
                ProcessEntity(lSyncConnection, pToken);
            }
            DoSyncScanningEnded();
        }

        /// <summary>
        /// Scans the same way as PerformSync but does not raise the scanning-ended event.
        /// </summary>
        public void AnalyzeForConflict(ACloudStorageAccount pAccount, List<ISyncConnection> pSyncConnections, CancellationToken pToken)
        {
            if (pAccount != null)
            {
                m_oActiveAccount = pAccount;
            }

            DoSyncScanningStarted();
            State.StateType = SyncStateType.Scanning;
            foreach (ISyncConnection lSyncConnection in pSyncConnections)
            {
                if (pToken.IsCancellationRequested)
                {
                    break;
                }
                ProcessEntity(lSyncConnection, pToken);
            }
        }

        /// <summary>
        /// Builds the remote document from the connection's path and name and sends it to the
        /// directory or file branch according to the connection's IsDirectory flag.
        /// </summary>
        private void ProcessEntity(ISyncConnection pSyncConnection, CancellationToken pToken)
        {
            string lPath = Path.Combine(pSyncConnection.Path, pSyncConnection.Name);
            ACloudStorageDocument lRemoteDocument = m_oActiveAccount.CreateCloudStorageDocument(lPath);
            lRemoteDocument.IsDirectory = pSyncConnection.IsDirectory;

            if (pSyncConnection.IsDirectory)
            {
                ProcessDirectory(lRemoteDocument, pSyncConnection, lPath, pToken);
            }
            else
            {
                ProcessFile(lRemoteDocument, pSyncConnection, pToken);
            }
        }

        /// <summary>
        /// Files marked local-only are rebuilt from their stored metadata without asking the
        /// server. All other files are fetched from the active account before the visitor compares
        /// them with their stored record.
        /// </summary>
        private void ProcessFile(ACloudStorageDocument pDocument, ISyncConnection pConnection, CancellationToken pToken)
        {
            ISyncFile lSyncFile = DataStore.FindFile(pConnection.Path, pConnection.Name, pConnection.AccountHash);

            if (lSyncFile != null && lSyncFile.IsLocalOnly)
            {
                // Pass the sync file to the document so the cloud service implementation can determine it's full server path if its not local only and pass along the server path and relative local path.
                ACloudStorageDocument lDocument = CreateCloudDocument(lSyncFile);
                m_oSyncVisitor.Visit(lDocument, DataStore.FindFile(lDocument), pConnection, pToken);
            }
            else // The file is being synced to the server
            {
                ACloudStorageDocument lDocument = m_oActiveAccount.GetDocument(pConnection.Path, pConnection.Name, pToken);


                // A null result means the server lookup failed. A revoked token starts
                // re-authentication, and the stored post-reauthenticate action can retry the sync.
                // Without a stored record, the record is repaired and the visitor runs on the
                // path-built document. When a record exists and the token is not revoked, nothing
                // is done for this file.
                if (lDocument != null)
                {
                    m_oSyncVisitor.Visit(lDocument, DataStore.FindFile(lDocument), pConnection, pToken);
                }
                else
                {
                    // Handle Sign-in Error
                    if (m_oActiveAccount.CurrentState.State == CloudStorageStateType.AuthenticationTokenRevoked)
                    {
                        // The completion callback passed to the authenticator does nothing here.
                        var onCompletion = new Action(() => { });
                        Redline.Factory.CloudAccountAuthenticator.Authenticate(m_oActiveAccount, m_oPostReauthenticateAction, onCompletion, true);
                    }
                    else if (lSyncFile == null)
                    {
                        lSyncFile = m_oSyncVisitor.RepairSyncFile(pDocument);
                        m_oSyncVisitor.Visit(pDocument, lSyncFile, pConnection, pToken);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the account of the current or last sync.
        /// </summary>
        public ACloudStorageDocument CreateCloudDocument(ISyncFile pSyncFile)
        {
            return CreateCloudDocument(pSyncFile, m_oActiveAccount);
        }

        /// <summary>
        /// Returns null when no document service is registered under the file's cloud service name.
        /// Otherwise it copies the stored size, count, dates, revision and directory flag onto a
        /// new document for the server path.
        /// </summary>
        public ACloudStorageDocument CreateCloudDocument(ISyncFile pSyncFile, ACloudStorageAccount pAccount)
        {
            ACloudStorageService lService;
            if (Redline.Core.DocumentInterfaceManager.DocumentServices.TryGetValue(pSyncFile.CloudServiceName, out lService))
            {
                ACloudStorageDocument lDocument = pAccount.CreateCloudStorageDocument(pSyncFile.ServerPath);

                lDocument.FileCount = pSyncFile.FileCount;
                lDocument.FileSize = pSyncFile.FileSize;
                lDocument.IsDirectory = pSyncFile.IsDirectory;
                lDocument.LocalModificationDate = pSyncFile.LocalModificationDate;
                lDocument.Revision = pSyncFile.Revision;
                lDocument.ServerModificationDate = pSyncFile.ServerModificationDate;

                return lDocument;
            }
            return null;
        }

        /// <summary>
        /// Queues a delete for a connection whose remote item is gone and tells listeners a new
        /// operation was added.
        /// </summary>
        public void RemoveDeletedConnection(ACloudStorageDocument pDocument, ISyncConnection pSyncConnection, CancellationToken pToken)
        {
            ISyncFile lSyncFile = DataStore.FindFile(pDocument);
            DeleteOperation lOperation = new DeleteOperation(pSyncConnection, lSyncFile, SyncVisitor.GetFileSystemInfo(pDocument), pDocument, pToken);
            AddOperation(lOperation);

            DoSyncOperationCollectionChanged(NotifyCollectionChangedAction.Add, lOperation);
        }

        /// <summary>
        /// Clears the exceptions and the real set first. A real run with a non-empty preview then
        /// adopts the preview as its operations and starts a fresh preview set, keeping the
        /// preview's SyncSize. In every other case SyncSize restarts at zero, and the cleared set
        /// stays empty so Sync will scan.
        /// </summary>
        private SyncOperations GetSyncOperations(bool pPreview)
        {
            Exceptions.Clear();
            m_oOperations.Clear();
            if (!pPreview && m_oPreview.Count > 0)
            {
                m_oOperations = m_oPreview;
                m_oPreview = new SyncOperations();
            }
            else
            {
                SyncSize = 0;
            }

            return m_oOperations;
        }

        /// <summary>
        /// False before the first Sync, because no token source exists yet.
        /// </summary>
        private bool IsCanceled
        {
            get
            {
                return m_oTokenSource != null && m_oTokenSource.IsCancellationRequested;
            }
        }

        /// <summary>
        /// A new token source is made on every call. If the previous run was canceled, its leftover
        /// operations are cleared first so they are not adopted or run.
        /// </summary>
        public void Sync(ACloudStorageAccount pAccount, List<ISyncConnection> pSyncConnections, Action pPostReauthenticateAction, bool pPreview = false)
        {
            m_oPostReauthenticateAction = pPostReauthenticateAction;
            m_oActiveAccount = pAccount;

            if (IsCanceled)
            {
                SyncOperations.Clear();
            }

            m_oTokenSource = new CancellationTokenSource();
            CancellationToken lToken = m_oTokenSource.Token;

            DateTime lStart = DateTime.Now;
            bool lIsSpaceAvailable = true;
            long lSpaceAvailable = 0;
            try
            {
                // Starting a sync clears any suspension that Suspend stored.
                ApplePreferences.Keg.SyncSuspended = ApplePreferences.Keg.SyncSuspended_Default;

                PDFUtil.Report.TimerStart("Sync");

                // An offline account returns here, but the finally block still runs FinishSync,
                // which sets the state back to Ready.
                if (m_oActiveAccount.IsOffline)
                {
                    return;
                }
                PDFUtil.Report.TimerStart("Sync.Preview");

                // Setting IsPreview before GetSyncOperations makes scan results go to m_oPreview
                // in preview mode and to m_oOperations otherwise.
                IsPreview = pPreview;
                if (pPreview)
                {
                    SyncSize = 0;
                    m_oPreview.Clear();
                }
                SyncOperations lActiveOperations = m_oPreview;
                GetSyncOperations(pPreview);

                State.StateType = SyncStateType.InProgress;
                DoSyncStarted();

                // An empty set means no preview was adopted, so connections are scanned now; null
                // keeps the account set above.
                if (m_oOperations.Count == 0)
                {
                    PerformSync(null, pSyncConnections, lToken);
                }

                // Resolved conflicts were only needed while scanning, so they are dropped here.
                m_oResolvedConflicts.Clear();

                PDFUtil.Report.TimerEnd("Sync.Preview");

                if (IsCanceled)
                {
                    return;
                }

                // Checked even for previews so that FinishSync can warn about space before the
                // user starts the real run.
                lIsSpaceAvailable = IsSpaceAvailable(out lSpaceAvailable);
                if (lIsSpaceAvailable)
                {
                    PDFUtil.Report.TimerStart("Sync.Execute");

                    // A preview stops after scanning; only a real run executes its operations.
                    if (!pPreview)
                    {
                        ExecuteOperations(m_oActiveAccount, lToken);
                    }

                    PDFUtil.Report.TimerEnd("Sync.Execute");
                }
            }
            catch (Exception lException)
            {
                PDFUtil.Report.Err(lException);
                // Exceptions from scanning or execution, including a rethrown cancellation from
                // ExecuteOperation, end up here. They leave the state at Exception, and FinishSync
                // keeps it.
                State.StateType = SyncStateType.Exception;
                State.Message = lException.Message;
            }
            finally
            {
                PDFUtil.Report.TimerEnd("Sync");

                FinishSync(lStart, lIsSpaceAvailable, lSpaceAvailable, lToken);
            }
        }

        /// <summary>
        /// Runs after every Sync, including early returns. It resets the state to Ready unless an
        /// exception was recorded, files failed operations, raises the finished event with
        /// exception and conflict flags, and posts status and space messages.
        /// </summary>
        private void FinishSync(DateTime pStart, bool pIsSpaceAvailable, long pSpaceAvailable, CancellationToken pToken)
        {
            CurrentOperation = null;

            if (State.StateType != SyncStateType.Exception)
            {
                State.StateType = SyncStateType.Ready;
            }

            ProcessExceptions();
            DoSyncFinished(Exceptions.Count > 0, ActiveSyncOperations().HasConflict);
            // The count always comes from the preview set, so the item-count message below only
            // appears for previews that found work.
            int lOperationCount = m_oPreview.TotalOperations;
            if (IsPreview && lOperationCount > 0)
            {
                string lMessage = string.Format(Resources.ItemsToProcess, lOperationCount, SelleTro.Redline.FileSizeFormatter.GetFormattedFileSize(SyncSize));
                UpdateStatus(lMessage);
            }

            DateTime end = DateTime.Now;
            // The alert shows the bytes the sync needs next to the free space that was measured.
            if (!pIsSpaceAvailable)
            {
                string lMessage = string.Format(Resources.NotEnoughSpaceToSyncMessage,
                    SelleTro.Redline.FileSizeFormatter.GetFormattedFileSize(SyncSize),
                    SelleTro.Redline.FileSizeFormatter.GetFormattedFileSize(pSpaceAvailable));
                IAlertMessage alert = new AlertMessage(Resources.InsufficientSpaceTitle, lMessage, "Close");
                Mirilix.Framework.Redline.Core.Container.Messenger.SendAlertMessage(alert);
            }

            // The last sync time is written after a real run that did not fail and whose account
            // is online, or after such a preview that found nothing to do. A preview with pending
            // items keeps the item-count status instead.
            if (pIsSpaceAvailable && State.StateType != SyncStateType.Exception && !m_oActiveAccount.IsOffline)
            {
                if (!IsPreview || lOperationCount == 0)
                {
                    UpdateLastSyncTime(pToken);
                }
            }

            // Duration runs from the start of Sync to the end time taken above, before the last
            // sync time was written.
            TimeSpan duration = end - pStart;
            PDFUtil.Report.MsgSilent("Sync duration (Preview - " + IsPreview + "): " + duration);
        }

        /// <summary>
        /// For example, with 10,000,000 available and SyncSize of 9,600,000, the limit is
        /// 9,488,000, so the check fails; with SyncSize of 9,000,000 it passes.
        /// </summary>
        private bool IsSpaceAvailable(out long pAvailableSpace)
        {
            pAvailableSpace = SelleTro.Redline.FileSystemUtilities.GetAvailableSpace();
            return SyncSize <= pAvailableSpace - SYNC_AVAILABLE_SPACE_BUFFER;
        }

        /// <summary>
        /// Does nothing when idle. Otherwise it drops resolved conflicts, raises the canceled event
        /// and signals the token, which the scan and execution loops check between items.
        /// </summary>
        public void Cancel()
        {
            if (State.StateType == SyncStateType.Ready)
            {
                return;
            }

            m_oResolvedConflicts.Clear();
            DoSyncCanceled();

            if (m_oTokenSource != null)
            {
                m_oTokenSource.Cancel();      
            }
        }

        /// <summary>
        /// Stores the active account's hash as the suspended account before canceling; the next
        /// Sync resets it to the default.
        /// </summary>
        public void Suspend()
        {
            ApplePreferences.Keg.SyncSuspended = m_oActiveAccount.Hash;
            Cancel();
        }

        /// <summary>
        /// Runs m_oOperations in order and stops at the next item once the token is canceled or the
        /// account goes offline. Skipped operations do not advance the counter.
        /// </summary>
        public void ExecuteOperations(ACloudStorageAccount pAccount, CancellationToken pToken)
        {
            m_oActiveAccount = pAccount;
            State.StateType = SyncStateType.Executing;
            int lCounter = 1;
            int lOperationCount = m_oOperations.TotalOperations;
            long lProcessedBytes = 0;
            foreach (ISyncOperation lOperation in m_oOperations)
            {
                if (pToken.IsCancellationRequested || pAccount.IsOffline)
                {
                    break;
                }

                if (ShouldSkip(lOperation))
                {
                    continue;
                }

                CurrentOperation = lOperation;

                // The byte figure shows what earlier operations moved. With two files of 100 and
                // 200, the first message reads 1 of 2 with 0 done and the second reads 2 of 2 with
                // 100 done.
                string lStatusMessage = string.Format(Resources.SyncingItemStatusMessage, lOperation.Document.ServerPath) + " - ";
                lStatusMessage += string.Format(Resources.ItemsProcessingCurrentSizeMessage,
                    lCounter++,
                    lOperationCount,
                    SelleTro.Redline.FileSizeFormatter.GetFormattedFileSize(lProcessedBytes),
                    SelleTro.Redline.FileSizeFormatter.GetFormattedFileSize(SyncSize));
                if (lOperation.SyncFile != null)
                {
                    lProcessedBytes += lOperation.SyncFile.FileSize;
                }
                UpdateStatus(lStatusMessage);
                ExecuteOperation(lOperation);
            }
        }
        /// <summary>
        /// Locks the operation so execution and Invalidate, which takes the same lock, cannot
        /// overlap. Only Queued operations run.
        /// </summary>
        private void ExecuteOperation(ISyncOperation pOperation)
        {
            lock (pOperation)
            {
                if (pOperation.State == SyncOperationState.Queued)
                {
                    // Weak reference, so the account can point at the document without keeping it
                    // alive.
                    m_oActiveAccount.CurrentDocument = new WeakReference<ACloudStorageDocument>(pOperation.Document);
                    try
                    {
                        Conductor.Execute(pOperation);
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancellation is swallowed only when the operation reports it was
                        // canceled. Any other OperationCanceledException propagates to the catch
                        // in Sync.
                        if (!pOperation.IsCancelled) // something cancelled this while being in use on another thread
                            throw;
                    }
                }
            }
        }

        /// <summary>
        /// Dirty documents are always skipped. Downloads are also skipped when the stored local
        /// modification date is later than the server date, in UTC, and the conflict was not
        /// resolved.
        /// </summary>
        private bool ShouldSkip(ISyncOperation pOperation)
        {
            ISyncFile lSyncFile = FindFile(pOperation.Document);
            bool shouldSkip = !pOperation.ConflictResolved && lSyncFile != null && lSyncFile.LocalModificationDate.ToUniversalTime() > lSyncFile.ServerModificationDate.ToUniversalTime();
            return pOperation.Document.IsDirty || ( pOperation.IsDownload && shouldSkip );
        }

        /// <summary>
        /// After a real run, each failed operation is removed and added back under the Exception
        /// category so the UI lists it there; previews leave their sets unchanged.
        /// </summary>
        private void ProcessExceptions()
        {
            if (!IsPreview)
            {
                foreach (ISyncOperation lAddFileOperation in Exceptions)
                {
                    m_oOperations.Remove(lAddFileOperation);

                    lAddFileOperation.SetCategory(SyncCategory.GetCategory(SyncCategoryType.Exception));

                    m_oOperations.Add(SyncCategoryType.Exception, lAddFileOperation);
                }
            }
        }

        /// <summary>
        /// A real run stamps every connection of the account with the current UTC time and saves
        /// it, then shows the local time. If the token is canceled, nothing is written and the
        /// status is not changed. A preview only shows the first connection's stored time, and
        /// DateTime.MinValue is treated as never synced.
        /// </summary>
        private void UpdateLastSyncTime(CancellationToken pToken)
        {
            List<ISyncConnection> lSyncConnections = DataStore.GetSyncConnections(m_oActiveAccount);
            if (!IsPreview)
            {
                DateTime lLastSyncTime = DateTime.Now;
                DateTime lUtcTime = lLastSyncTime.ToUniversalTime();

                if (lSyncConnections != null)
                {
                    if (pToken.IsCancellationRequested)
                    {
                        return;
                    }

                    foreach (ISyncConnection lSyncConnection in lSyncConnections)
                    {
                        lSyncConnection.LastSyncTime = lUtcTime;
                        DataStore.Update(lSyncConnection);
                    }
                }

                

                UpdateStatus(string.Format(Resources.LastSyncStatusUpdate, lLastSyncTime));
            }
            else
            {
                ISyncConnection lSyncConnection = lSyncConnections?.FirstOrDefault();
                if (lSyncConnection != null && lSyncConnection.LastSyncTime != DateTime.MinValue)
                {
                    UpdateStatus(string.Format(Resources.LastSyncStatusUpdate, lSyncConnection.LastSyncTime.ToLocalTime()));
                }
                else
                {
                    UpdateStatus(Resources.SyncReadyStatusMessage);
                }
            }
        }

        /// <summary>
        /// Alerts when the server reports the document as checked out by this user but the local
        /// record is missing or does not say so, meaning the checkout came from another device.
        /// </summary>
        public void CheckIfCheckedOutOnAnotherDevice(ACloudStorageDocument pDocument)
        {
            var syncFile = DataStore.FindFile(pDocument);

            if ((pDocument.CheckoutState.State == ACheckoutState.CheckoutStateEnu.CheckedOutByMe))
            {
                if(syncFile == null || syncFile.LocalCheckoutState != ACheckoutState.CheckoutStateEnu.CheckedOutByMe )
                    PresentCheckedOutOnAnotherDeviceAlert(pDocument.Name);
            }
        }

        public void PresentCheckedOutOnAnotherDeviceAlert(string pFileName)
        {
			string lAlertMessage = string.Format(Resources.CheckedOutOnAnotherDeviceAlertMessage, pFileName);
			IAlertMessage lMessage = new AlertMessage(Resources.CheckedOutOnAnotherDeviceAlertTitle, lAlertMessage, "Close");
			Mirilix.Framework.Redline.Factory.Messenger.SendAlertMessage(lMessage);
        }

        /// <summary>
        /// Lists the folder from the account's cache with no extension filter. When the local
        /// directory exists but has no stored record, the record is rebuilt first so the visitor
        /// can compare against it.
        /// </summary>
        private void ProcessDirectory(ACloudStorageDocument pDocument, ISyncConnection pConnection, string pPath, CancellationToken pToken)
        {
            GetDocumentsParameters lParameters = new GetDocumentsParameters()
            {
                Folder = pPath,
                Token = pToken,
                Mode = CloudStorageMode.Cache,
                Extensions = new HashSet<string>(),
                SortOrder = SortOrder.None,
                Document = pDocument,
            };

            ISyncFile lFolderSyncFile = DataStore.FindFile(pDocument);

            if(lFolderSyncFile == null && Directory.Exists(pDocument.FullLocalFile))
            {
                lFolderSyncFile = m_oSyncVisitor.RepairSyncFile(pDocument);
            }

            ACloudStorageFolder lFolder = pDocument.Account.GetDocuments(lParameters);
            m_oSyncVisitor.VisitDirectory(lFolder, pDocument, lFolderSyncFile, pConnection, pToken);
        }

        /// <summary>
        /// Does nothing once canceled. Queues an add when the local directory is missing or has no
        /// sync record, and leaves existing, recorded folders alone.
        /// </summary>
        private void AddFolderToDataStore(ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageDocument pElement, CancellationToken pToken)
        {
            if (pToken.IsCancellationRequested)
            {
                return;
            }
            
            if (!Directory.Exists(pElement.FullLocalFile) || pSyncFile == null)
            {
                AddOperation lOperation = new AddOperation(pSyncConnection, pElement, pToken);
                SyncOperations.Add(lOperation);
                DoSyncOperationCollectionChanged(NotifyCollectionChangedAction.Add, lOperation);
            }
        }

        public void AddFolderToDataStore(ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageFolder pFolder, CancellationToken pToken)
        {
            AddFolderToDataStore(pSyncConnection, pSyncFile, pFolder.Folder, pToken);
        }

        private static bool IsFileOpen(ACloudStorageDocument pDocument)
        {
            string fileName = pDocument.FullLocalFile;
            return PlatformCommon.PlatformCommonUtilities.IsFileOpen(fileName, true);
        }

        /// <summary>
        /// Matches on the exact local file path string; returns null when the category has no list
        /// or nothing matches.
        /// </summary>
        public ISyncOperation GetResolvedOperation(ACloudStorageDocument pDocument, SyncCategoryType pType)
        {
            List<ISyncOperation> lList = m_oResolvedConflicts.GetOperations(pType);

            if (lList != null)
            {
                ISyncOperation lOp = lList.Find(op => op.Document.FullLocalFile == pDocument.FullLocalFile);
                if (lOp != null)
                {
                    return lOp;
                }
            }

            return null;
        }

        public int SyncCount { get { return DataStore.SyncCount; } }

        public List<ISyncConnection> CachedSyncConnections { get { return DataStore.CachedSyncConnections; } }

        /// <summary>
        /// A connection's own setting wins, then its parent connection's; documents in neither fall
        /// back to the global preference.
        /// </summary>
        public bool IsDownloadOnly(ACloudStorageDocument pDocument)
        {
            if (pDocument != null)
            {
                // The user option should only be inherited by new connections and temporarily only affects
                // the files that are part of that connection.
                if (pDocument.SyncConnection != null)
                {
                    return pDocument.SyncConnection.DownloadOnly;
                }
                else if (pDocument.ParentSyncConnection != null)
                {
                    return pDocument.ParentSyncConnection.DownloadOnly;
                }
            }

            return ApplePreferences.Keg.SyncDownloadOnly;
        }

        /// <summary>
        /// Applies to every stored connection and saves each one separately.
        /// </summary>
        public void SetDownloadOnly(bool pDownloadOnly)
        {
            List<ISyncConnection> lConnections = DataStore.GetSyncConnections();

            foreach (ISyncConnection lConnection in lConnections)
            {
                lConnection.DownloadOnly = pDownloadOnly;
                DataStore.Update(lConnection);
            }
        }

        /// <summary>
        /// Sets the flag on every stored connection and saves each one.
        /// </summary>
        public void SetDeleteLocal(bool pDeleteLocal)
        {
            foreach (ISyncConnection lConnection in DataStore.GetSyncConnections())
            {
                lConnection.DeleteLocalFiles = pDeleteLocal;
                DataStore.Update(lConnection);
            }
        }

        /// <summary>
        /// Every stored connection gets the same policy and is saved.
        /// </summary>
        public void SetConflictPolicy(SyncConflictPolicyType pConflictPolicy)
        {
            foreach (ISyncConnection lConnection in DataStore.GetSyncConnections())
            {
                lConnection.ConflictPolicy = pConflictPolicy;
                DataStore.Update(lConnection);
            }
        }

        /// <summary>
        /// Returns true when there is nothing to stop: no run, no operation for the document, or a
        /// completed one. Otherwise it returns whether the operation was still Queued before being
        /// invalidated. An executing operation also cancels its progress activity when pToken
        /// fires.
        /// </summary>
        public bool Invalidate(ACloudStorageDocument pDocument, CancellationToken pToken, ISyncResolution pResolution = null)
        {
            if (!IsRunning)
            {
                return true;
            }

            var lOperation = m_oOperations.Find(pDocument);
            if (lOperation == null)
            {
                return true;
            }

            if(lOperation.State == SyncOperationState.Complete)
            {
                return true;
            }

            if (lOperation.State == SyncOperationState.Executing)
            {
                pToken.Register(() =>
                {
                    CloudOperationProgressDispatcher.CancelActivity(lOperation.Document.FullLocalFile);
                });
            }

            bool lValue = lOperation.State == SyncOperationState.Queued;

            lock (lOperation)
            {
                lOperation.Invalidate(pResolution);
            }

            return lValue;
        }

        /// <summary>
        /// Set before each operation runs and cleared in FinishSync.
        /// </summary>
        public ISyncOperation CurrentOperation { get; private set; }

        /// <summary>
        /// Starts the round-robin analysis at index 0 only if no job exists yet; the retry callback
        /// calls this same method again.
        /// </summary>
        public void KickoffBackgroundAnalyze()
        {
            if (_backgroundAnalyzeJob == null)
            {
                var lAccounts = Redline.Core.DocumentInterfaceManager.GetAccountsIncluding(string.Empty);
                BackGroundAnalyze(0, lAccounts, () => KickoffBackgroundAnalyze());
            }
        }

        /// <summary>
        /// pCurrentIndex must be a valid index. A DocumentsFolderAccount at that index is passed
        /// over once, wrapping to 0. The job's continuation analyzes the next account, so with
        /// three accounts index 2 is followed by 0 and the cycle keeps going.
        /// </summary>
        public void BackGroundAnalyze(int pCurrentIndex, List<ACloudStorageAccount> pAccounts, Action pPostReauthenticateAction)
        {
            if (pAccounts[pCurrentIndex] is DocumentsFolderAccount)
            {
                pCurrentIndex = pCurrentIndex + 1 >= pAccounts.Count ? 0 : pCurrentIndex + 1;
            }

            var nextAccount = pCurrentIndex + 1 >= pAccounts.Count ? 0 : pCurrentIndex + 1;

            if (_backgroundAnalyzeJob == null)
            {
                _backgroundAnalyzeJob = new BackgroundAnalyzeJob(pAccounts[pCurrentIndex], _Queue, () => BackGroundAnalyze(nextAccount, pAccounts, pPostReauthenticateAction));
            }
            else
            {
                _backgroundAnalyzeJob.ChangeAnalyzeJob(pAccounts[pCurrentIndex], _Queue, () => BackGroundAnalyze(nextAccount, pAccounts, pPostReauthenticateAction));
            }

            var lConnections = DataStore.GetSyncConnections(pAccounts[pCurrentIndex]);
            // Connections are loaded into the job even when the store returns none for this
            // account; only a non-null list starts the async run.
            _backgroundAnalyzeJob.LoadConnections();

            if (lConnections != null)
            {
                _backgroundAnalyzeJob.ExecuteSyncAsync(true, lConnections, pPostReauthenticateAction);
            }
        }
    }
}
