/*
 * Keeps the application's recent-files and pinned-items lists on top of an IFileAccessDataStore
 * and turns the stored rows into list items for a file-access panel. Document open and save events
 * feed AddRecentFileItem. It runs on the main thread, works out where the document came from, and
 * inserts or updates a RecentFile row plus an access-history row. The GetRecent and GetPinned
 * getters build lists sorted by date, folder, count, history period, or pinned folder and
 * category, and cache them in fields. Writes mark those caches stale through m_bUpdateToday or by
 * setting them to null, so the next call queries again. Loading an item activates an already-open
 * document, opens it from an account's local store or temp path, or sends a reactor message
 * (activate, open, broken link, present document manager, refresh, dismiss) for other components
 * to handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Threading;
using System.Xml.Serialization;
using Mirilix.Core.FileAccess;
using Mirilix.Core.PDF.Util;

using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Framework;
using Mirilix.Framework.Doc;
using Mirilix.Framework.Doc.Interface;
using Mirilix.Framework.FileAccess;
using Mirilix.Framework.Util;
using SelleTro.Logging;
using PlatformCommon;
using PlatformCommon.Util;
using Mirilix.PDF.Database;
using Mirilix.PDF;
using static Mirilix.PDF.Documents;
using VeldaTix;
using Mirilix.PDF.Util;
using Mirilix.Core.Utilities.IO;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Utilities.Dependencies;
using ILogger = SelleTro.Logging.ILogger;
using Mirilix.Core.Application;

#pragma warning disable SA4011


namespace Mirilix.Core.FileAccess
{
    /// <summary>
    /// View model behind the file-access panel. The VeldaTix.ReactorObject base supplies the
    /// MessageBroker subscribed in the constructor and the SendMessage used by every Fire* helper
    /// below.
    /// </summary>
    public class FileAccessViewModel : VeldaTix.ReactorObject, IFileAccessViewModel
    {


        /// <summary>
        /// Payload of a MESSAGE_ACTIVATE_DOCUMENT message. FireActivateDocumentMessage always sends
        /// it with Focus set to true.
        /// </summary>
        public class ActivateDocumentPacket
        {
            public Mirilix.PDF.Document Document { get; set; }

            public bool Focus { get; set; }
        }

        #region Constants
        /// <summary>
        /// These strings become the Type of the ReactorMessages this class sends, and listeners
        /// match on them. Changing a value breaks every receiver that compares against it.
        /// </summary>
        public const string MESSAGE_ACTIVATE_DOCUMENT= "ActivateDocument";
        public const string MESSAGE_OPEN_DOCUMENT = "OpenDocument";
        public const string MESSAGE_UNABLE_TO_SYNC_RECENT = "UnableToSyncRecent";
        public const string MESSAGE_BROKEN_LINK = "BrokenLink";
        public const string MESSAGE_REFRESH_FILE_ACCESS = "RefreshPanel";
        public const string MESSAGE_PRESENT_DOCUMENT_MANAGER = "PresentDocumentManager";
        public const string MESSAGE_DISMISS_FILE_ACCESS = "DismissFileAccess";

        /// <summary>
        /// Paths with this prefix are kept verbatim. They are never split with
        /// Path.GetDirectoryName for storage, never rebased onto the library folder, and are opened
        /// through the StudioViewModel.
        /// </summary>
        public const string STUDIO_PROJECT_FILE_PREFIX = "studio://";
        #endregion

        /// <summary>
        /// Assigned once in the constructor and read through DataStore. Every query, insert, update
        /// and delete in this class goes through it.
        /// </summary>
        private IFileAccessDataStore m_oDataStore = null;

        /// <summary>
        /// The pinned-folder and pinned-category caches. Each list is paired with the sort type
        /// that built it. GetPinned reuses a list only when it is non-null and was built with the
        /// requested sort; Pin, CreateCategory and the Delete overloads set them to null to force a
        /// rebuild.
        /// </summary>
        private RecentFileSortType m_eRIPinnedFolderSort = RecentFileSortType.byAlpha;
        private List<IRecentItem> m_oRIPinnedFolder = null;
        private RecentFileSortType m_eRIPinnedCategorySort = RecentFileSortType.byAlpha;
        private List<IRecentItem> m_oRIPinnedCategory = null;

        /// <summary>
        /// One cache shared by every GetRecent sort mode, tagged with the sort that built it.
        /// Asking for a different sort always rebuilds it, and ClearRecentItemsCache nulls it.
        /// </summary>
        private RecentFileSortType m_eRIFileSort = RecentFileSortType.byDate;
        private List<IRecentItem> m_oRIList = null;

        /// <summary>
        /// Dirty flag set by every write path in this class. The GetRecent branches that rebuild
        /// clear it. In History mode it triggers only a refresh of today's period instead of a full
        /// rebuild.
        /// </summary>
        private bool m_bUpdateToday = false;

        private bool m_bLoadComplete = false;

        #region File Access Manager

        /// <summary>
        /// Takes the logger and the Redline instance from the static Redline.Core. It hooks
        /// document open and save only when Redline.Core is non-null. Without those hooks, recents
        /// are recorded only by callers of the public methods.
        /// </summary>
        public FileAccessViewModel(IFileAccessDataStore pDataStore)
        {
            this.m_oDataStore = pDataStore;
            this.Logger = Redline.Core.Container.Logger;
            this.Redline = Redline.Core;

            if (Redline.Core != null)
            {
                // Every open and every save of a document passes through AddRecentFileItem, so
                // both count as an access.
                Redline.Core.Documents.OnDocOpen += Documents_OnDocOpen;
                Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
            }

            // Subscribe to messages sent through the message broker.
            base.MessageBroker.Subscribe(Observer.Create<VeldaTix.IReactorMessage>(MessageHandler, ExceptionHandler));
        }

        /// <summary>
        /// clear the cached recent items list
        /// </summary>
        public void ClearRecentItemsCache()
        {
            // Setting the list to null makes the m_oRIList == null test true in every GetRecent
            // branch, so the next call re-queries the data store whatever the sort type.
            m_oRIList = null;
        }

        public IFileAccessDataStore DataStore
        {
            get
            {
                return m_oDataStore;
            }
        }

        internal ILogger Logger { get; private set; }

        internal Mirilix.Framework.Redline Redline { get; private set; }

        private void MessageHandler(IReactorMessage pMessage)
        {
        }

        private void ExceptionHandler(Exception pException)
        {
        }

        public event RecentsUpdatedHandler OnRecentsUpdated;

        public event RecentItemAddedHandler OnRecentItemAdded;

        /// <summary>
        /// Raises OnRecentItemAdded. With no subscribers the null check makes it a no-op.
        /// </summary>
        public void DoRecentItemAdded(IRecentFile pItem)
        {
            if (OnRecentItemAdded != null)
            {
                OnRecentItemAdded(pItem);
            }
        }

        /// <summary>
        /// Raises OnRecentsUpdated for listeners that re-read the lists. Several callers post this
        /// through the main-thread invoker instead of calling it directly.
        /// </summary>
        public void DoRecentsUpdated()
        {
            if (OnRecentsUpdated != null)
            {
                OnRecentsUpdated();
            }
        }

        /// <summary>
        /// pOnOpen is passed as true, so an open increments iAccessCount and writes an
        /// access-history row.
        /// </summary>
        private void Documents_OnDocOpen(Document pDocument, bool pBool)
        {
            AddRecentFileItem(pDocument, true, true);
            m_bUpdateToday = true;
        }

        /// <summary>
        /// Save is handled exactly like open. A save also bumps the access count and adds a history
        /// row.
        /// </summary>
        private void Documents_OnDocSaved(Document pDocument)
        {
            AddRecentFileItem(pDocument, true, true);
            m_bUpdateToday = true;
        }

        /// <summary>
        /// Decides which path a document is recorded under. Studio remote documents and temp
        /// documents are never recorded. A project source records its remote path, unless it is a
        /// revision or a project copy. A cloud storage document records its service path, with the
        /// local file as the tmp path. Any other document is recorded only when no account owns its
        /// local path, or the owning account is named "Documents".
        /// </summary>
        private void AddRecentFileItem(Document pDocument, bool pOnOpen, bool pUpdateMenu)
        {
            // Returns before any main-thread work, so nothing is queued for skipped documents.
            if (pDocument.RemoteDocument is Mirilix.PDF.Remote.StudioRemoteDocument || pDocument.IsTemp)
            {
                return;
            }

            // Needs to run in main thread due to document reverse any subscription needing to dispatch on the UI thread
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                // The type test runs inside the main-thread callback, against the captured
                // pDocument, so it reads the document's state at the time the callback runs.
                if (pDocument.DMSDocument is ProjectDocumentSource)
                {
                    ProjectDocumentSource oPDS = pDocument.DMSDocument as ProjectDocumentSource;

                    // Don't store a DMSDocument, these are not valid locations on re-open - and shouldn't be in recents.

                    if (!oPDS.IsRevisionDocument && !oPDS.IsProjectCopy)
                    {
                        // ACloudStorageDocument.DefaultDocument fills the server date, local date,
                        // revision and account fields that the overload below copies into the row.
                        AddRecentFileItem(oPDS.RemoteFilePath, pDocument.FileName, pOnOpen, pUpdateMenu, ACloudStorageDocument.DefaultDocument);  // Pass in default document as we have no storage document here
                    }
                }
                else if (pDocument.DMSDocument is ACloudStorageDocument)
                {
                    ACloudStorageDocument oDoc = pDocument.DMSDocument as ACloudStorageDocument;
                    AddRecentFileItem(oDoc.ServiceFilePathSimple, oDoc.FullLocalFile, pOnOpen, pUpdateMenu, oDoc);
                }
                else
                {
                    // A local file under some other account's folder (oAccount not null and not
                    // named "Documents") falls through both branches and is not recorded.
                    ACloudStorageAccount oAccount = Redline.Core.DocumentInterfaceManager.GetAccountFromLocalPath(pDocument.FileName);
                    if (oAccount == null)
                    {
                        AddRecentFileItem(pDocument.FileName, null, pOnOpen, pUpdateMenu, ACloudStorageDocument.DefaultDocument);
                    }
                    else if (oAccount.Name == "Documents")
                    {
                        AddRecentFileItem(pDocument.FileName, null, pOnOpen, pUpdateMenu, ACloudStorageDocument.DefaultDocument);
                    }
                }
            }, false);
        }

        /// <summary>
        /// Records one access of a file. It splits the path into folder and name, then looks for an
        /// existing row by that pair and, failing that, by the local tmp path. It inserts a new row
        /// or refreshes the found one, and then raises OnRecentItemAdded. Any exception is logged
        /// and swallowed, so callers never see a failure.
        /// </summary>
        private void AddRecentFileItem(string pFilePath, string pLocalTmpPath, bool pOnOpen, bool pUpdateMenu, ACloudStorageDocument pCloudDocument)
        {
            try
            {
                // Only used to reject paths that have no directory part, such as a bare "a.pdf" or
                // a root like "C:\", which yield null or empty here.
                string sFolderId = Path.GetDirectoryName(pFilePath);

                if (string.IsNullOrEmpty(sFolderId))
                {
                    return;
                }

                string sFileName = string.Empty;
                string sPath = string.Empty;

                // Need to consider syncing enabled Studio files
                if (pFilePath.StartsWith(STUDIO_PROJECT_FILE_PREFIX))
                {
                    sFileName = Path.GetFileName(pFilePath);

                    // The full path should maintain the studio://
                    sPath = pFilePath.Substring(0, pFilePath.Length - sFileName.Length);
                }
                else
                {
                    // For "C:\Docs\a.pdf" this gives the name "a.pdf" and the path "C:\Docs". The
                    // pair is the key used for the lookup below.
                    sFileName = Path.GetFileName(pFilePath);
                    sPath = Path.GetDirectoryName(pFilePath);
                }

                IRecentFile oRecentFile = null;

                // Look for the item in db
                IEnumerable<IRecentFile> oRecentFiles = DataStore.GetRecentFiles(sPath, sFileName);
                // If several rows share the path and name, only the first returned is updated.
                oRecentFile = oRecentFiles.FirstOrDefault();

                // if we didn't find it, and we have a tmp path that is different
                // try it instead.
                if (oRecentFile == null && !String.IsNullOrEmpty(pLocalTmpPath))
                {
                    // A row first stored under the local cache file is found by its tmp path here.
                    // The update branch then rewrites its sPath and sFileName to the service path,
                    // so the same file keeps one row.
                    string tmpName = Path.GetFileName(pLocalTmpPath);
                    string tmpPath = Path.GetDirectoryName(pLocalTmpPath);

                    IEnumerable<IRecentFile> oLocalTmpRecentFiles = DataStore.GetRecentFiles(tmpPath, tmpName);
                    oRecentFile = oLocalTmpRecentFiles.FirstOrDefault();
                }

                if (oRecentFile == null)
                {
                    // A new row starts with iAccessCount 1 and gets exactly one access-history row
                    // linked by iFileID.
                    oRecentFile = new RecentFile();
                    oRecentFile.iFileID = CoreUtilities.GetUniqueID();
                    oRecentFile.dLastAccessDate = DateTime.Now;
                    oRecentFile.sFileName = sFileName;
                    oRecentFile.sPath = sPath;
                    oRecentFile.sLocalTmpPath = pLocalTmpPath;
                    oRecentFile.iAccessCount = 1;
                    oRecentFile.dServerModificationDate = pCloudDocument.ServerModificationDate;
                    oRecentFile.dLocalModificationDate = pCloudDocument.LocalModificationDate;
                    oRecentFile.sRevision = pCloudDocument.Revision;
                    // An account-less document gives an empty service name. That empty name makes
                    // bIsCloudFile false on the next line.
                    oRecentFile.sCloudServiceName = pCloudDocument.Account?.Name ?? string.Empty;
                    oRecentFile.bIsCloudFile = oRecentFile.sCloudServiceName != string.Empty;
                    // The null-conditional covers only a missing Account. A present Account is
                    // expected to have non-null Credentials.
                    oRecentFile.sUserName = pCloudDocument.Account?.Credentials.Username;
                    oRecentFile.eRecentFileType = RecentFileType.Normal;

                    RecentFileAccess oRecentFileAccess = new RecentFileAccess();
                    oRecentFileAccess.iAccessID = CoreUtilities.GetUniqueID();
                    oRecentFileAccess.iFileID = oRecentFile.iFileID;

                    DataStore.Insert(oRecentFile);
                    DataStore.Insert(oRecentFileAccess);
                    m_bUpdateToday = true;
                }
                else
                {
                    if (oRecentFile != null)
                    {
                        // Name and path are rewritten, so a row found through its tmp path takes
                        // on the service path from this call.
                        oRecentFile.sFileName = sFileName;
                        oRecentFile.sPath = sPath;
                        oRecentFile.dLastAccessDate = DateTime.Now;
                        oRecentFile.iAccessCount++;
                        oRecentFile.sLocalTmpPath = pLocalTmpPath;
                        oRecentFile.dServerModificationDate = pCloudDocument.ServerModificationDate;
                        oRecentFile.dLocalModificationDate = pCloudDocument.LocalModificationDate;
                        oRecentFile.sRevision = pCloudDocument.Revision;

                        // DataStore.Update sits inside this branch. With pOnOpen false the field
                        // changes above stay on the in-memory object and the event below still
                        // fires.
                        if (pOnOpen)
                        {
                            RecentFileAccess oRecentFileAccess = new RecentFileAccess();
                            oRecentFileAccess.iAccessID = CoreUtilities.GetUniqueID();
                            oRecentFileAccess.iFileID = oRecentFile.iFileID;

                            DataStore.Insert(oRecentFileAccess); // Create a history entry of access
                            DataStore.Update(oRecentFile);
                        }

                        m_bUpdateToday = true;
                    }
                }

                // Fires for both the insert and the update case, passing the row object.
                DoRecentItemAdded(oRecentFile);
            }
            catch (Exception e)
            {
                Logger.LogErr(e);
            }
        }

        /// <summary>
        /// Same data-store lookup as GetRecentItem. The two are interchangeable.
        /// </summary>
        public IRecentItem FindRecentItem(string pFullFileName)
        {
            return DataStore.GetRecentItem(pFullFileName);
        }

        #endregion File Access Manager

        /// <summary>
        /// DeleteListOnly makes CheckLeftoverFiles return at once, so only list entries are removed
        /// and cached files on disk stay.
        /// </summary>
        public void ClearList()
        {
            DeleteAllEntries(RecentFileAction.DeleteListOnly);
        }

        /// <summary>
        /// DeleteListAndFiles also lets CheckLeftoverFiles delete unopened PDFs from each cloud
        /// service's library folder.
        /// </summary>
        public void DeleteAll()
        {
            DeleteAllEntries(RecentFileAction.DeleteListAndFiles);
        }

        /// <summary>
        /// Clears pinned category items first, then the recent list. Both are fetched byDate, so
        /// they come back as flat item lists rather than folder trees.
        /// </summary>
        private void DeleteAllEntries(RecentFileAction pAction)
        {
            bool bRefreshed = false;
            // Pinned
            List<IRecentItem> oRecentList = GetPinned(RecentFileSortType.byDate, true, out bRefreshed);

            // Each Delete call ends with DoRecentsUpdated, so clearing everything notifies
            // listeners twice.
            Delete(oRecentList, pAction);

            // Recents
            oRecentList = GetRecent(RecentFileSortType.byDate, out bRefreshed);

            // GetRecent may return the cached list here. RemoveItem clears that cache while this
            // loop is running over the returned list.
            Delete(oRecentList, pAction);
        }

        /// <summary>
        /// Removes each item whose library file is not open. Open files are skipped silently. It
        /// then runs the leftover-file sweep and notifies listeners once per call.
        /// </summary>
        internal void Delete(List<IRecentItem> pItems, RecentFileAction pAction)
        {
            foreach (IRecentItem pRecentItem in pItems)
            {
                // LocalPath is mapped into the library folder before the open-file check, the same
                // mapping the per-item deletes use.
                string fullPath = CoreUtilities.GetFullPathOfFileInLibrary(pRecentItem.LocalPath);
                if (!CoreUtilities.IsFileOpen(fullPath, false))
                {
                    this.RemoveItem(pRecentItem, pAction);
                }
            }
            // Runs once after the loop, not per item.
            CheckLeftoverFiles(pAction);
            DoRecentsUpdated();
        }

        /// <summary>
        /// Removes only the folder row. RemoveItem deletes the folder's sub-items before calling
        /// this. Both pinned caches are dropped because a folder row may back either list.
        /// </summary>
        private void Delete(IRecentItemFolder pFolder)
        {


            // The folder's row is reached through the item's PinnedFolder property.
            DataStore.Delete(pFolder.PinnedFolder);
            m_bUpdateToday = true;
            if (m_oRIPinnedCategory != null)
            {
                m_oRIPinnedCategory.Clear();
                m_oRIPinnedCategory = null;
            }
            if (m_oRIPinnedFolder != null)
            {
                m_oRIPinnedFolder.Clear();
                m_oRIPinnedFolder = null;

            }

        }

        private Document UpdateCloudReference(ACloudStorageAccount pAccount, IRecentFile pRecentFile, AccountRemovalType pType)
        {
            try
            {
                // Getting rid of the prefix eliminates the account name surrounded by a slash on each side
                string strPathWithoutPrefix = pRecentFile.sPath.Substring(pAccount.Prefix.Length);

                // The nested Path.Combine builds the folder under the library root, then appends
                // the file name. TrimStart removes a leading '/' so the relative part does not
                // become rooted and discard the earlier segments.
                string combinedTargetPath = Path.Combine(UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(BBFolders.Library).DirectoryPath,                                                        // Library
                                                                                                                        Path.Combine(pAccount.Name,                                 // Root Account Folder
                                                                                                                                           pAccount.DataStoreLocation,              // Datastore Folder
                                                                                                                                           strPathWithoutPrefix.TrimStart(new char[] { '/' })),    // Original Folder Hierarchy within Datastore
                                                                        pRecentFile.sFileName);                             // Filename


                Document newlyAddedDoc = null;


                // only modify the recent files list if we find the file to work with:
                // don't worry about removing it, it could be anywhere and may have been legacy and manually deleted already
                if (File.Exists(combinedTargetPath))
                {
                    // The file name is read back from the combined path, so it matches sFileName
                    // unless that contained separators.
                    string strFileName = Path.GetFileName(combinedTargetPath);
                    // The existing inline comment names the two possible destination roots.
                    string destPath = PlatformCommonUtilities.GetCopyDestinationName(pAccount);     // Documents or CopyOfAccountName

                    string combinedFinalPath = Path.Combine(destPath, PlatformCommonUtilities.StripLeadingForwardSlash(strPathWithoutPrefix), strFileName);

                    // A copy is only made when the destination file is missing. An existing file
                    // there is never overwritten by this method.
                    bool doCopy = false;

                    // Safety check in case the storage folders were previously deleted
                    if (!File.Exists(combinedFinalPath))
                    {
                        doCopy = true;
                    }

                    // The destination folder is created in both branches, including when the rows
                    // are about to be deleted instead.
                    string diagnostics_folder = Path.GetDirectoryName(combinedFinalPath);
                    if (!Directory.Exists(diagnostics_folder))
                    {
                        Directory.CreateDirectory(diagnostics_folder);
                    }

                    // Pins are fetched by the row's old path and name, before sPath is rewritten
                    // below, so they still match.
                    IEnumerable<IPinnedFile> pinItems = DataStore.GetPinnedFiles(pRecentFile.sPath, pRecentFile.sFileName);

                    // Rows are rewritten only for CopyFiles with no existing destination. Any
                    // other case, including CopyFiles when the destination already exists, falls
                    // to the else branch and deletes the recent row and its pins.
                    if (doCopy && pType == AccountRemovalType.CopyFiles)
                    {
                        string newDirectory = Path.GetDirectoryName(combinedFinalPath);
                        pRecentFile.sPath = newDirectory;
                        pRecentFile.sFileName = strFileName;
                        pRecentFile.sLocalTmpPath = string.Empty;
                        pRecentFile.sRevision = string.Empty;
                        pRecentFile.sCloudServiceName = string.Empty;
                        pRecentFile.bIsCloudFile = false;
                        pRecentFile.sUserName = string.Empty;

                        // Rows are updated before File.Copy. If the copy throws, the outer catch
                        // reports it and the rows keep the new path.
                        DataStore.Update(pRecentFile);

                        foreach (IPinnedFile pinItem in pinItems)
                        {
                            pinItem.sFileName = strFileName;
                            pinItem.sPath = newDirectory;
                            pinItem.sLocalTmpPath = combinedFinalPath;
                            DataStore.Update(pinItem);
                        }

                        // The overwrite flag is true, although doCopy has already ensured the
                        // destination was missing.
                        File.Copy(combinedTargetPath, combinedFinalPath, true);
                    }
                    else
                    {
                        // Pins referencing the same path and name are removed along with the
                        // recent row.
                        DataStore.Delete(pRecentFile);

                        foreach (IPinnedFile pinItem in pinItems)
                        {
                            DataStore.Delete(pinItem);
                        }
                    }

                    // A document still open from the cached location is closed on the main thread
                    // without saving, whichever branch ran.
                    Document doc = Redline.Documents[combinedTargetPath];
                    if (doc != null)
                    {
                        MainThreadInvoker.ExecuteOnMainThread(() =>
                        {
                            Redline.Documents.Close(doc, false);
                        }, false);
                    }

                }
                return newlyAddedDoc;
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException);
            }
            return null;
        }

        /// <summary>
        /// Processes only rows that the data store links to this account's name and username and
        /// whose sPath starts with the account prefix, compared case-insensitively. Listeners are
        /// notified on the main thread only when the query returned a non-null list.
        /// </summary>
        public void DeleteFilesAssociatedWithAccount(ACloudStorageAccount pAccount, AccountRemovalType pType)
        {
            // Dereferences Credentials, so the account must have credentials set.
            IEnumerable<IRecentFile> fileList = DataStore.GetCloudAssociatedRecentFiles(pAccount.Name, pAccount.Credentials.Username);

            if (fileList != null)
            {
                foreach (IRecentFile pRecentFile in fileList)
                {
                    // Use StringComparison to ignore case sensitivity for safety
                    if (pRecentFile.sPath.StartsWith(pAccount.Prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        Document pDoc = null;
                        // Each row goes through UpdateCloudReference. A non-null result is
                        // activated through AApplicationBase.Core.
                        pDoc = UpdateCloudReference(pAccount, pRecentFile, pType);
                        if (pDoc != null)
                        {
                            AApplicationBase.Core.ActivateDocument(pDoc, true);
                        }
                    }
                }
                // The flag is set even when no row matched the prefix, so the next GetRecent
                // rebuilds.
                m_bUpdateToday = true;
                MainThreadInvoker.ExecuteOnMainThread(() =>
                {
                    DoRecentsUpdated();
                }, false);
            }
        }

        /// <summary>
        /// Sweeps the disk for cached PDFs after a list-and-files delete. For each supported cloud
        /// service it walks &lt;LibraryFolder&gt;\&lt;service name&gt; recursively and deletes
        /// every *.pdf that passes IsValidFile and is not currently open.
        /// </summary>
        private void CheckLeftoverFiles(RecentFileAction pAction)
        {
            // Any action other than DeleteListOnly, including DeleteItem, goes on to delete files.
            if (pAction == RecentFileAction.DeleteListOnly)
            {
                return;
            }

            //Check Leftover Files.

            List<CloudStorageServiceInfo> lsCloudStorageServices = SupportedCloudStorageServices.SupportedServices;

            // Services whose library folder does not exist are skipped.
            foreach (CloudStorageServiceInfo oCloudStorageService in lsCloudStorageServices)
            {
                // The upper-case local names are ordinary variables recomputed on each loop pass.
                string LIBRARY_DIRECTORY = Path.Combine(CoreUtilities.LibraryFolder, oCloudStorageService.Name);
                int CachedDir_length = CoreUtilities.CacheFolder.Length;
                if (Directory.Exists(LIBRARY_DIRECTORY))
                {
                    DirectoryInfo oDirInfo = new DirectoryInfo(LIBRARY_DIRECTORY);
                    // The pattern is matched with the file system's usual case rules.
                    System.IO.FileInfo[] poFileInfos = oDirInfo.GetFiles("*.pdf", System.IO.SearchOption.AllDirectories);
                    foreach (System.IO.FileInfo oFileInfo in poFileInfos)
                    {

                        if (CoreUtilities.IsValidFile(oFileInfo.FullName) && File.Exists(oFileInfo.FullName))
                        {
                            // The relative path is made by cutting CacheFolder's length plus one
                            // separator off the full name, so it only makes sense when the library
                            // lies inside the cache folder. GetFullPathOfFileInLibrary then maps
                            // it back for the open check.
                            string relativePath = oFileInfo.FullName.Substring(CachedDir_length + 1);
                            if (!CoreUtilities.IsFileOpen(CoreUtilities.GetFullPathOfFileInLibrary(relativePath), false))
                            {
                                File.Delete(oFileInfo.FullName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one pinned file row. iType 1 marks a category and anything else a folder, and
        /// only the matching cache is dropped. The default action DeleteItem counts as valid, so
        /// the file path is always resolved unless a caller passes None.
        /// </summary>
        private void Delete(IPinnedFile pPinnedFile, RecentFileAction pAction = RecentFileAction.DeleteItem)
        {
            IPinnedFolder pinnedFolder = pPinnedFile.PinnedFolder;
            // Reads PinnedFolder without a null check, so every pinned file must belong to a
            // folder.
            if (pinnedFolder.iType == 1)
            {
                m_oRIPinnedCategory = null;
            }
            else
            {
                m_oRIPinnedFolder = null;
            }

            // Counts other pinned and recent rows pointing at the same file. This only affects
            // whether the path below is resolved.
            IEnumerable<IPinnedFile> pinnedHasReferencesFiles = DataStore.GetReferencingFiles(pPinnedFile.sFileName, pPinnedFile.sPath);
            IEnumerable<IRecentFile> recentHasReferencesFiles = DataStore.GetRecentFiles(pPinnedFile.sFileName, pPinnedFile.sPath);

            try
            {
                string pPath = string.Empty;

                // Any action other than None is treated as a request to delete.
                bool validAction = pAction != RecentFileAction.None;
                // With action None and other references present, pPath stays empty. The open-file
                // check then runs on an empty path.
                bool noReferences = pinnedHasReferencesFiles.Count() == 0 && recentHasReferencesFiles.Count() == 0;
                if (noReferences || validAction)
                {
                    if (!string.IsNullOrEmpty(pPinnedFile.sLocalTmpPath))
                    {
                        pPath = CoreUtilities.GetFullPathOfFileInLibrary(pPinnedFile.sLocalTmpPath);
                    }
                    else
                    {
                        string fileName = Path.Combine(pPinnedFile.sPath, pPinnedFile.sFileName);
                        pPath = fileName;
                    }
                }

                // DeletePinned as the sub-action lets the pin row go even when the file is open.
                // See DeleteDatabaseEntry.
                DeleteDatabaseEntry(pPinnedFile, pPath, pAction, RecentFileAction.DeletePinned, noReferences);
            }
            catch (Exception pException)
            {
                Logger.LogErr(pException);
            }

        }

        /// <summary>
        /// Deletes the row when the file is not open and the action is not None. A pinned entry is
        /// also deleted when its file is open. Example: an open file's recent row is kept, while
        /// its pinned row is deleted. Every deletion marks recents dirty.
        /// </summary>
        private void DeleteDatabaseEntry<T>(
            T pDatabaseObj,
            string pPath,
            RecentFileAction pAction,
            RecentFileAction pSubAction,
            bool pNoReferences) where T : class
        {
            // The second argument to IsFileOpen is false at every call site in this class.
            bool isOpen = CoreUtilities.IsFileOpen(pPath, false);
            bool validAction = pAction != RecentFileAction.None;
            // Only DeletePinned bypasses the open-file guard. DeleteRecent never does.
            bool deleteCondition = isOpen && pSubAction == RecentFileAction.DeletePinned;
            // With action None, a closed file is never deleted. An open pinned file still is.
            if ((!isOpen && validAction) || deleteCondition)
            {
                DataStore.Delete(pDatabaseObj);
                m_bUpdateToday = true;
            }
        }

        /// <summary>
        /// Deletes one recent row using the same path rules as the pinned overload. A null row is
        /// ignored. The recent cache is cleared afterwards even if the delete failed, and a failure
        /// also notifies listeners before it is logged.
        /// </summary>
        private void Delete(IRecentFile pRecentFile, RecentFileAction pAction = RecentFileAction.DeleteItem)
        {
            if (pRecentFile == null)
            {
                return;
            }

            // Pin rows for the same file decide only whether the path is resolved. The pins
            // themselves are not deleted here.
            IEnumerable<IPinnedFile> oPinnedReferenecesList = DataStore.GetPinnedFiles(pRecentFile.sPath, pRecentFile.sFileName);

            try
            {
                string sPath = string.Empty;

                bool validAction = pAction != RecentFileAction.None;
                // A recent row counts as unreferenced when no pin points at its path and name.
                bool noReferences = oPinnedReferenecesList.Count() == 0;
                if (noReferences || validAction)
                {
                    if (!string.IsNullOrEmpty(pRecentFile.sLocalTmpPath))
                    {
                        sPath = CoreUtilities.GetFullPathOfFileInLibrary(pRecentFile.sLocalTmpPath);
                    }
                    else
                    {
                        string fileName = Path.Combine(pRecentFile.sPath, pRecentFile.sFileName);
                        sPath = fileName;
                    }
                }

                // DeleteRecent keeps the open-file guard, so a recent row for an open document
                // survives.
                DeleteDatabaseEntry(pRecentFile, sPath, pAction, RecentFileAction.DeleteRecent, noReferences);
            }
            catch (Exception pException)
            {
                DoRecentsUpdated();
                Logger.LogErr(pException);
            }

            // Runs on both the success and the failure path, so the next GetRecent always
            // re-queries.
            ClearRecentItemsCache();
        }

        /// <summary>
        /// Dispatches on the kind of list item. A folder deletes each file or pinned-file child,
        /// then the folder row. A history item deletes its RecentFile row directly, with no
        /// open-file check. A history period deletes each child's recent row through the guarded
        /// Delete. Exceptions are logged and listeners notified.
        /// </summary>
        public void RemoveItem(IRecentItem pRecentItem, RecentFileAction pAction)
        {
            try
            {
                if (pRecentItem is IRecentItemFile)
                {
                    Delete((pRecentItem as IRecentItemFile).RecentFile, pAction);
                }
                else if (pRecentItem is IRecentItemPinnedFile)
                {
                    Delete((pRecentItem as IRecentItemPinnedFile).PinnedFile, pAction);
                }
                else if (pRecentItem is IRecentItemFolder)
                {
                    // Children other than files and pinned files are ignored. The folder row is
                    // still deleted afterwards.
                    foreach (IRecentItem oItem in (pRecentItem as IRecentItemFolder).SubItems)
                    {
                        if (oItem is IRecentItemFile)
                        {
                            Delete((oItem as IRecentItemFile).RecentFile, pAction);
                        }
                        else if (oItem is IRecentItemPinnedFile)
                        {
                            Delete((oItem as IRecentItemPinnedFile).PinnedFile, pAction);
                        }
                    }
                    // Runs after the children, so pins are removed before their folder row.
                    Delete(pRecentItem as IRecentItemFolder);
                }
                else if (pRecentItem is IRecentItemHistory)
                {
                    // This path skips DeleteDatabaseEntry, so the row is removed even when the
                    // file is open. It does not set m_bUpdateToday.
                    DataStore.Delete((pRecentItem as IRecentItemHistory).RecentFile);
                    ClearRecentItemsCache();
                }
                else if (pRecentItem is IRecentItemHistoryPeriod)
                {
                    // Children are cast to IRecentItemHistory. A period is expected to hold only
                    // history items.
                    foreach (IRecentItem oItem in (pRecentItem as IRecentItemHistoryPeriod).SubItems)
                    {
                        // Unlike the single-item history case, this goes through the guarded
                        // Delete, which honours pAction and open files.
                        Delete((oItem as IRecentItemHistory).RecentFile, pAction);
                    }
                }
            }
            catch (Exception pException)
            {
                Logger.LogErr(pException);
                DoRecentsUpdated();
            }
        }


        /// <summary>
        /// This is used for the MAC recents menu. It only works for local items for now.
        /// </summary>
        public List<IRecentItem> GetRecent(RecentFileSortType pRecentFileSort, out bool pRefreshed)
        {
            // pRefreshed reports whether a new list was built (true) or the cached one returned
            // (false). It stays false when an exception is caught, and the result may then be
            // null.
            pRefreshed = false;
            List<IRecentItem> oRecentItems = null;
            try
            {
                // Sort types not listed below leave oRecentItems null. That null is then stored as
                // the cache and returned.
                switch (pRecentFileSort)
                {
                    case RecentFileSortType.byDate:
                        // Rebuilds when the sort changed, the cache is empty, or a write has
                        // happened since the last build.
                        if (m_eRIFileSort != pRecentFileSort || m_oRIList == null || m_bUpdateToday)
                        {
                            m_bUpdateToday = false;
                            pRefreshed = true;
                            m_eRIFileSort = RecentFileSortType.byDate;
                            // The data store does the ordering here, and each row is wrapped as a
                            // RecentItemFile in that order.
                            IEnumerable<IRecentFile> oRecentFiles = DataStore.GetRecentFiles("", "", RecentFileOrder.DescendingByDate);

                            oRecentItems = new List<IRecentItem>();

                            foreach (IRecentFile oRecentFile in oRecentFiles)
                            {
                                oRecentItems.Add(new RecentItemFile() { RecentFile = oRecentFile as RecentFile });
                            }
                        }
                        else
                        {
                            oRecentItems = m_oRIList;
                        }
                        break;
                    // Groups rows by RecentItemFile.Path into one RecentItemFolder per distinct
                    // path. Example: files in "C:\B", "C:\A", "C:\B" give folder "C:\A" with one
                    // file, then "C:\B" with two.
                    case RecentFileSortType.byFolder:
                        if (m_eRIFileSort != pRecentFileSort || m_oRIList == null || m_bUpdateToday)
                        {
                            m_bUpdateToday = false;
                            pRefreshed = true;
                            m_eRIFileSort = RecentFileSortType.byFolder;
                            IEnumerable<IRecentFile> oRecentFiles = DataStore.GetRecentFiles("", "", RecentFileOrder.DescendingByFolder);

                            oRecentItems = new List<IRecentItem>();
                            List<RecentItemFile> lRecent = new List<RecentItemFile>();

                            lRecent = new List<RecentItemFile>();
                            foreach (IRecentFile oRecentFile in oRecentFiles)
                            {
                                lRecent.Add(new RecentItemFile() { RecentFile = oRecentFile as RecentFile });
                            }

                            // The dictionary keeps each file with every other file of the same
                            // path, in data-store order, before the folder sorts them.
                            Dictionary<string, List<RecentItemFile>> bigdictionary = new Dictionary<string, List<RecentItemFile>>();
                            foreach (RecentItemFile oFile in lRecent)
                            {
                                List<RecentItemFile> dictionaryList;
                                if (!bigdictionary.TryGetValue(oFile.Path, out dictionaryList))
                                {
                                    dictionaryList = new List<RecentItemFile>();
                                    bigdictionary.Add(oFile.Path, dictionaryList);
                                }

                                dictionaryList.Add(oFile);

                            }

                            // Folders are ordered by path with the default string comparer,
                            // independent of the data-store order.
                            List<string> lsPaths = new List<string>(bigdictionary.Keys);
                            lsPaths.Sort();
                            foreach (string pPath in lsPaths)
                            {
                                // false marks the folder as a plain folder rather than a category.
                                RecentItemFolder oRecentItemFolder = new RecentItemFolder(pPath, false);
                                foreach (RecentItemFile oRecentItemFile in bigdictionary[pPath])
                                {
                                    oRecentItemFolder.Add(oRecentItemFile);
                                }
                                oRecentItemFolder.Sort();
                                oRecentItems.Add(oRecentItemFolder);
                            }
                        }
                        else
                        {
                            oRecentItems = m_oRIList;
                        }
                        break;
                    case RecentFileSortType.byCount:
                        // Same pattern as byDate, only with the data store ordering by access
                        // count.
                        if (m_eRIFileSort != pRecentFileSort || m_oRIList == null || m_bUpdateToday)
                        {
                            m_bUpdateToday = false;
                            pRefreshed = true;
                            m_eRIFileSort = RecentFileSortType.byCount;
                            IEnumerable<IRecentFile> oRecentFiles = DataStore.GetRecentFiles("", "", RecentFileOrder.DescendingByCount);

                            oRecentItems = new List<IRecentItem>();

                            foreach (IRecentFile oRecentFile in oRecentFiles)
                            {
                                oRecentItems.Add(new RecentItemFile() { RecentFile = oRecentFile as RecentFile });
                            }
                        }
                        else
                        {
                            oRecentItems = m_oRIList;
                        }
                        break;
                    // Builds history periods from access rows that arrive newest first. TryAdd
                    // returning false means the item belongs to another period, so the current one
                    // is sorted and closed and a new one is started with that item.
                    case RecentFileSortType.History:
                        // Unlike the other modes, m_bUpdateToday alone does not force a full
                        // rebuild. It is handled below by refreshing only today's period.
                        if (m_eRIFileSort != pRecentFileSort || m_oRIList == null)
                        {
                            m_bUpdateToday = false;
                            pRefreshed = true;
                            m_eRIFileSort = RecentFileSortType.History;
                            IEnumerable<IRecentItem> oRecentFileHistory = DataStore.GetRecentFileHistory(string.Empty, string.Empty, RecentFileOrder.DescendingByHistory);
                            oRecentItems = new List<IRecentItem>();

                            RecentItemHistoryPeriod oCurrentHistoryPeriod = new RecentItemHistoryPeriod();

                            // Each element is cast to RecentItemHistory, so the data store must
                            // return only that type for this order.
                            foreach (RecentItemHistory oRecentItem in oRecentFileHistory)
                            {
                                // Consecutive grouping relies on the descending order. An item for
                                // an already-closed period would start a new, separate period.
                                if (!oCurrentHistoryPeriod.TryAdd(oRecentItem))
                                {
                                    oCurrentHistoryPeriod.Sort();

                                    oRecentItems.Add(oCurrentHistoryPeriod);

                                    oCurrentHistoryPeriod = new RecentItemHistoryPeriod();
                                    oCurrentHistoryPeriod.TryAdd(oRecentItem);
                                }
                            }

                            // The last period is always appended. With no history at all, the list
                            // holds one empty period.
                            oCurrentHistoryPeriod.Sort();
                            oRecentItems.Add(oCurrentHistoryPeriod);
                        }
                        else if (m_bUpdateToday)
                        {
                            // Refreshes in place only the period for today. The cached list is
                            // reused and other periods stay as they were.
                            m_bUpdateToday = false;
                            pRefreshed = true;

                            DateTime oToday = DateTime.Today;
                            DateTime oTomorrow = DateTime.Today.AddDays(1);

                            // Collect new history items updated today
                            IEnumerable<IRecentItem> oRecentFileHistory = DataStore.GetRecentFileHistory(string.Empty, string.Empty, RecentFileOrder.DescendingUpdatedToday);

                            // m_oRIList is known to hold periods here because m_eRIFileSort is
                            // History, which only the branch above sets alongside this list.
                            oRecentItems = m_oRIList;

                            RecentItemHistoryPeriod oCurrentHistoryPeriod = null;

                            // The first period whose date is today wins.
                            foreach (RecentItemHistoryPeriod oHistoryPeriod in oRecentItems)
                            {
                                if (oHistoryPeriod.IsDate(oToday))
                                {
                                    oCurrentHistoryPeriod = oHistoryPeriod;
                                    break;
                                }
                            }

                            // No period for today yet, for example on the first access after
                            // midnight. A new one is inserted at the front to keep the
                            // newest-first order.
                            if (oCurrentHistoryPeriod == null)
                            {
                                oCurrentHistoryPeriod = new RecentItemHistoryPeriod();
                                oRecentItems.Insert(0, oCurrentHistoryPeriod);
                            }
                            else
                            {
                                // The existing period is emptied and refilled from the query
                                // rather than merged, so rows removed since are dropped.
                                oCurrentHistoryPeriod.Reset();
                            }

                            // Items that TryAdd rejects are ignored here. No second period is
                            // created.
                            foreach (RecentItemHistory oRecentItem in oRecentFileHistory)
                            {
                                oCurrentHistoryPeriod.TryAdd(oRecentItem);
                            }

                            oCurrentHistoryPeriod.Sort();
                        }
                        else
                        {
                            oRecentItems = m_oRIList;
                        }
                        break;
                }
                // The result becomes the cache even when it is the cached list itself or null.
                m_oRIList = oRecentItems;
            }
            catch (Exception oException)
            {
                Logger.LogErr(oException);
            }
            // Callers get the cached list instance itself, not a copy.
            return oRecentItems;
        }

        /// <summary>
        /// Thin pass-through to the data store with no caching.
        /// </summary>
        public IRecentItem GetRecentItem(string pFullFileName)
        {
            return DataStore.GetRecentItem(pFullFileName);
        }

        /// <summary>
        /// pCategory picks the category cache (type 1) or the folder cache (type 0). byDate and
        /// byAlpha give flat lists of pinned-file items. Every other sort builds one
        /// RecentItemFolder per pinned folder, with its files inside. Returns null after logging an
        /// exception, and the cache is then left null.
        /// </summary>
        public List<IRecentItem> GetPinned(RecentFileSortType pRecentFileSort, bool pCategory, out bool pRefreshed)
        {
            pRefreshed = false;

            try
            {
                // The matching cache is set to null before the rebuild, so an exception below
                // leaves it null rather than stale.
                if (pCategory)
                {
                    if (m_oRIPinnedCategory != null && m_eRIPinnedCategorySort == pRecentFileSort)
                    {
                        return m_oRIPinnedCategory;
                    }
                    else
                    {
                        m_eRIPinnedCategorySort = pRecentFileSort;
                        m_oRIPinnedCategory = null;
                    }
                }
                else
                {
                    if (m_oRIPinnedFolder != null && m_eRIPinnedFolderSort == pRecentFileSort)
                    {
                        return m_oRIPinnedFolder;
                    }
                    else
                    {
                        m_eRIPinnedFolderSort = pRecentFileSort;
                        m_oRIPinnedFolder = null;
                    }
                }

                // Set before the query, so pRefreshed is true even when an exception follows.
                pRefreshed = true;

                List<IRecentItem> lOut = new List<IRecentItem>();

                // This 0 or 1 value is the iType stored on pinned folders, checked again in
                // Delete, GetPinnedCategories and CreateCategory.
                byte sbiType = (byte)(pCategory ? 1 : 0);

                // The default branch handles every sort other than byDate and byAlpha, byFolder
                // and byCount included.
                switch (pRecentFileSort)
                {
                    default:
                        // Folders come in ascending folder order, but lOut.Sort below sets the
                        // final order.
                        IEnumerable<IPinnedFolder> opinnedFolder = DataStore.GetPinnedFolders(sbiType, RecentFileOrder.AscendingByFolder);
                        IPinnedFolder lastFolder = null;
                        IRecentItemFolder oRecentItemFolder = null;
                        List<RecentItemPinnedFile> lRecent = null;

                        // lastFolder and lRecent are declared but not used in this loop.
                        foreach (IPinnedFolder oPinnedFolder in opinnedFolder)
                        {
                            oRecentItemFolder = new RecentItemFolder(oPinnedFolder, pCategory);

                            foreach (IPinnedFile oPinnedFile in oPinnedFolder.PinnedFile)
                            {
                                oRecentItemFolder.Add(new RecentItemPinnedFile(oPinnedFile));
                            }

                            // Files are sorted inside each folder before the folders themselves
                            // are sorted.
                            oRecentItemFolder.Sort();

                            lOut.Add(oRecentItemFolder);
                        }
                        lOut.Sort();
                        break;
                    case RecentFileSortType.byDate:
                        // The data store returns pinned files in descending date order, ready to
                        // use, so no sort runs here.
                        IEnumerable<IRecentItemPinnedFile> oopinnedFolder = DataStore.GetPinnedFoldersItem(sbiType, RecentFileOrder.DescendingByDate);

                        lOut.AddRange(oopinnedFolder.ToArray());
                        break;
                    case RecentFileSortType.byAlpha:
                        // Same as byDate, only alphabetical and ascending.
                        IEnumerable<IRecentItemPinnedFile> oopinnedFolder1 = DataStore.GetPinnedFoldersItem(sbiType, RecentFileOrder.AscendingByAlpha);

                        lOut.AddRange(oopinnedFolder1.ToArray());
                        break;
                }


                // The assignment both caches and returns the list. The sort was already recorded
                // above.
                if (pCategory)
                {
                    return m_oRIPinnedCategory = lOut;
                }
                else
                {
                    return m_oRIPinnedFolder = lOut;
                }

            }
            catch (Exception oException)
            {
                Logger.LogErr(oException);
            }
            // Reached only after a caught exception.
            return null;
        }

        /// <summary>
        /// Not cached. Each call queries the data store, and an item counts as a category when its
        /// iType is 1. Returns null after logging an exception.
        /// </summary>
        public List<IRecentItemFolder> GetPinnedCategories()
        {
            try
            {
                IEnumerable<IPinnedFolder> ipinnedFolders = DataStore.GetPinnedCategories();

                List<IRecentItemFolder> lList = new List<IRecentItemFolder>();

                foreach (IPinnedFolder oPinnedFolder in ipinnedFolders)
                {
                    // The category flag follows the stored iType rather than assuming every
                    // returned folder is a category.
                    lList.Add(new RecentItemFolder(oPinnedFolder, oPinnedFolder.iType == 1));
                }

                return lList;
            }
            catch (Exception oException)
            {
                Logger.LogErr(oException);
            }

            return null;
        }

        /// <summary>
        /// Ensures a pinned folder exists. A non-empty name means a category (type 1), a null or
        /// empty name a folder (type 0). An existing match is not inserted again, but the matching
        /// cache is dropped either way, and the result is true unless an exception was logged.
        /// </summary>
        public bool CreateCategory(string pCategoryName)
        {
            try
            {
                // Example: "Reports" gives type 1. An empty name gives type 0, which is then
                // looked up and stored with that empty sPath.
                int sbiType = string.IsNullOrEmpty(pCategoryName) ? 0 : 1;
                IPinnedFolder oPinnedFolder = DataStore.GetCategory(pCategoryName, sbiType);
                if (oPinnedFolder == null)
                {
                    oPinnedFolder = new PinnedFolder() { iPinnedFolderID = DatabaseManager.GetUniqueID(), sPath = pCategoryName, iType = sbiType };
                    DataStore.Insert(oPinnedFolder);
                }
                // Only the list that the new folder can appear in is invalidated.
                if (sbiType == 0)
                {
                    m_oRIPinnedFolder = null;
                }
                else
                {
                    m_oRIPinnedCategory = null;
                }

                return true;
            }
            catch (Exception oException)
            {
                Logger.LogErr(oException);
                return false;
            }
        }

        /// <summary>
        /// Marks recents dirty before the write, so the flag is set even if Update throws.
        /// </summary>
        public void UpdateObject<T>(T pDatabaseObject) where T : class
        {
            m_bUpdateToday = true;
            DataStore.Update(pDatabaseObject);
        }

        /// <summary>
        /// Builds an in-memory RecentFile for a cloud document without inserting it. Pin and other
        /// callers wrap it as an item. pCloudDoc.Account must be non-null, because its Name and
        /// Credentials are read unconditionally.
        /// </summary>
        public IRecentItem ConvertCloudDocToRecentItem(ACloudStorageDocument pCloudDoc)
        {
            IRecentItem oRecentItem = null;

            string sFolderId;

            // Documents-folder items take their folder from ServerPath, while other accounts use
            // the service path. This matches the path AddRecentFileItem stores, so later lookups
            // by path and name line up.
            if (pCloudDoc is DocumentsFolderDocument)
            {
                sFolderId = Path.GetDirectoryName(pCloudDoc.ServerPath);
            }
            else
            {
                sFolderId = Path.GetDirectoryName(pCloudDoc.ServiceFilePathSimple);

            }

            // A fresh id is generated on every call, so converting the same document twice gives
            // two distinct rows.
            var oPinnedFile = new RecentFile();
            oPinnedFile.iFileID = CoreUtilities.GetUniqueID();
            oPinnedFile.sFileName = pCloudDoc.Name;
            oPinnedFile.sPath = sFolderId;
            oPinnedFile.sLocalTmpPath = pCloudDoc.FullLocalFile;
            oPinnedFile.dServerModificationDate = pCloudDoc.ServerModificationDate;
            oPinnedFile.dLocalModificationDate = pCloudDoc.LocalModificationDate;
            oPinnedFile.sRevision = pCloudDoc.Revision;

            oPinnedFile.sCloudServiceName = pCloudDoc.Account.Name;
            // bIsCloudFile is set by comparing the account name with an empty string.
            oPinnedFile.bIsCloudFile = pCloudDoc.Account.Name == string.Empty;
            oPinnedFile.sUserName = pCloudDoc.Account.Credentials.Username;
            oPinnedFile.eRecentFileType = RecentFileType.Normal;
            
            // Directories are flagged so LoadRecent later routes them to LoadRecentFolder.
            if (pCloudDoc.IsDirectory)
            {
                oPinnedFile.bIsDirectory = true;
            }

            oRecentItem = new RecentItemFile() { RecentFile = oPinnedFile };

            return oRecentItem;
        }

        /// <summary>
        /// Pins cloud documents by converting each one, then keeping only directories and names
        /// ending exactly in ".pdf". The comparison is case-sensitive, so "a.PDF" is left out.
        /// Returns false if anything was left out or pinning failed, but the kept items are still
        /// pinned.
        /// </summary>
        public bool Pin(List<ACloudStorageDocument> pSelectedItems, string pCategoryName)
        {
            bool b = true;
            List<IRecentItem> selectedItems = new List<IRecentItem>();
            foreach (ACloudStorageDocument item in pSelectedItems)
            {
                // Conversion runs before the filter, so a rejected item still needs a non-null
                // Account.
                IRecentItem _item = ConvertCloudDocToRecentItem(item);
                if (item.IsDirectory || Path.GetExtension(item.Name) == ".pdf")
                {
                    selectedItems.Add(_item);
                    continue;
                }
                b = false;
            }
            // The inner Pin runs first, so it is never skipped when b is false.
            return Pin(selectedItems, pCategoryName) && b;
        }

        /// <summary>
        /// Pins each item into a pinned folder, creating the folder if missing. With a category
        /// name all items go into that category (type 1). Without one, each item goes into a type-0
        /// folder named after its own Name. Returns false only when an exception was logged, and
        /// items pinned before the exception stay.
        /// </summary>
        public bool Pin(List<IRecentItem> pSelectedItems, string pCategoryName)
        {
            try
            {

                // Same 0/1 rule as CreateCategory. The cache cleared at the end follows it.
                int sbiType = string.IsNullOrEmpty(pCategoryName) ? 0 : 1;

                foreach (RecentItem oRecentItem in pSelectedItems)
                {

                    // Example: pinning items named "Q1" and "Q2" with no category creates or
                    // reuses folders "Q1" and "Q2".
                    string sCatName = string.IsNullOrEmpty(pCategoryName) ? oRecentItem.Name : pCategoryName;

                    // Only the first matching folder is used when several share the name and type.
                    IEnumerable<IPinnedFolder> oPinnedFolderList = DataStore.GetCategories(sCatName, sbiType);

                    IPinnedFolder oPinnedFolder = oPinnedFolderList.FirstOrDefault();

                    // If it is null, make it
                    if (oPinnedFolder == null)
                    {
                        oPinnedFolder = new PinnedFolder() { iPinnedFolderID = CoreUtilities.GetUniqueID(), sPath = sCatName, iType = sbiType };
                        DataStore.Insert(oPinnedFolder);
                    }

                    // Pins are matched by the item's path and name, across all folders.
                    IEnumerable<IPinnedFile> oPinnedReferenecesList = DataStore.GetPinnedFiles(oRecentItem.Path, oRecentItem.Name);

                    // Verifies that the file is not being duplicated in a pinned folder. 
                    // No file duplications within one folder
                    if (oPinnedReferenecesList.All(f => (f.iPinnedFolderID != oPinnedFolder.iPinnedFolderID)))
                    {
                        // Reached only when no pin for this file exists in this folder. The same
                        // file may still be pinned in other folders.
                        var oPinnedFile = new PinnedFile();
                        oPinnedFile.iPinnedFileID = CoreUtilities.GetUniqueID();
                        oPinnedFile.sPath = oRecentItem.Path;
                        oPinnedFile.sFileName = oRecentItem.Name;
                        oPinnedFile.iPinnedFolderID = oPinnedFolder.iPinnedFolderID;
                        oPinnedFile.sLocalTmpPath = oRecentItem.LocalPath;
                        oPinnedFile.bIsDirectory = oRecentItem.IsDirectory;
                        oPinnedFile.eRecentFileType = RecentFileType.Normal;
                        DataStore.Insert(oPinnedFile);

                    }

                }
                // A single list is invalidated because every item in one call shares the same
                // type.
                if (sbiType == 0)
                {
                    m_oRIPinnedFolder = null;
                }
                else
                {
                    m_oRIPinnedCategory = null;
                }

                return true;
            }
            catch (Exception oException)
            {
                Logger.LogErr(oException);
                return false;
            }
        }

        #region WebApplication

        /// <summary>
        /// Asks listeners to bring an already-open document forward with focus, instead of opening
        /// it again.
        /// </summary>
        private void FireActivateDocumentMessage(Document pDocument)
        {
            ActivateDocumentPacket activateDocumentPacket = new ActivateDocumentPacket
            {
                Document = pDocument,
                Focus = true
            };
            IReactorMessage message = new ReactorMessage()
            {
                Type = MESSAGE_ACTIVATE_DOCUMENT,
                Payload = activateDocumentPacket
            };

            base.SendMessage(message);
        }

        /// <summary>
        /// Used for files that are not PDFs. The payload is the plain path string for a listener to
        /// open.
        /// </summary>
        private void FireOpenDocumentMessage(string pFile)
        {
            IReactorMessage message = new ReactorMessage()
            {
                Type = MESSAGE_OPEN_DOCUMENT,
                Payload = pFile
            };

            base.SendMessage(message);
        }

        /// <summary>
        /// Opens a recent entry. It activates an open document, hands studio paths to the
        /// StudioViewModel, opens the file from the owning account's data store, falls back to the
        /// raw LocalPath, tries TryFixBrokenLink, and finally raises a broken-link alert. Returns
        /// false only when an exception was caught.
        /// </summary>
        public bool LoadRecentFile(IRecentItem pRecent)
        {
            try
            {
                Document doc;

                // Check to make sure file isn't loaded
                string fullPath = pRecent.FullPath;
                // Overwritten in both branches below before use.
                string localPath = pRecent.LocalPath;


                // If this is a studio file it shouldn't be patched using the local path.
                if (fullPath.StartsWith(STUDIO_PROJECT_FILE_PREFIX))
                {
                    // Studio paths are looked up and opened exactly as stored.
                    localPath = fullPath;
                }
                else
                {
                    // Other entries are mapped into the library folder, the same mapping Delete
                    // uses, so the open-document lookup matches how the file was opened.
                    localPath = CoreUtilities.GetFullPathOfFileInLibrary(pRecent.LocalPath);
                }

                // Checks whether a document is already open at the resolved path.
                doc = Redline.Documents[localPath];

                // An open document is only activated. No dismiss message is sent on this path.
                if (doc != null)
                {
                    // Activate it
                    FireActivateDocumentMessage(doc);
                    return true;

                }
                else if (localPath.StartsWith(STUDIO_PROJECT_FILE_PREFIX))
                {
                    // The callback raises the same broken-link alert the local path uses, if the
                    // project file cannot be opened.
                    AApplicationBase.Core.StudioViewModel.OpenProjectFile(localPath, () =>
                    {
                        this.PresentBrokenLinkAlert(pRecent);
                    });
                    return true;

                }
                else
                {
                    string fileName = string.Empty;

                    ACloudStorageDocument oCloudDoc = null;

                    // Retrieve the the document from the cloud
                    ACloudStorageAccount cloudAccount = Redline.DocumentInterfaceManager.GetAccountFromPath(pRecent.Path);

                    // plugin is added to our known list, and is connected
                    if (cloudAccount != null)
                    {
                        // Example: Prefix "/Acct/" and FullPath "/Acct/Q1/a.pdf" give "Q1/a.pdf".
                        // The local file is then <DataStoreLocation>\Q1\a.pdf.
                        string remotePath = pRecent.FullPath.Substring(cloudAccount.Prefix.Length);
                        // The stored dates and revision are passed in with the entry's LocalPath.
                        // The document is also handed to Open below so it stays tied to the
                        // account.
                        oCloudDoc = cloudAccount.GetDocument(remotePath, pRecent.Name, 0, pRecent.LocalPath, pRecent.LocalModificationDate, pRecent.ServerModificationDate, pRecent.Revision, cloudAccount, CancellationToken.None);

                        // The leading slash is stripped so Path.Combine does not treat the remote
                        // path as rooted and drop DataStoreLocation.
                        fileName = Path.Combine(cloudAccount.DataStoreLocation, CoreUtilities.StripLeadingForwardSlash(remotePath));

                        // Records whether the account's local copy is present before deciding how
                        // to open.
                        oCloudDoc.IsLocal = File.Exists(fileName);
                    }

                    // fileName stays empty when no account owns the path, so that case goes
                    // straight to the LocalPath fallback.
                    if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                    {
                        // PDFs dismiss the panel and open in the viewer with the cloud document
                        // attached. Other files go out as an open-document message.
                        if (CoreUtilities.IsPDFFile(fileName))
                        {
                            FireDismissFileAccessMessage();
                            // The open result is not inspected. A found file counts as success.
                            Redline.Documents.Open(fileName, false, out DocumentOpenResultEnu pOpenResults, false, oCloudDoc);
                        }
                        else
                        {
                            FireOpenDocumentMessage(fileName);
                        }
                        return true;
                    }
                    else
                    {
                        // This fallback uses LocalPath as stored, not mapped into the library
                        // folder as above.
                        string pLocalTmpPath = pRecent.LocalPath;
                        // With a missing file the entry goes to link repair.
                        if (File.Exists(pLocalTmpPath))
                        {
                            if (CoreUtilities.IsPDFFile(pLocalTmpPath))
                            {
                                FireDismissFileAccessMessage();
                                Redline.Documents.Open(pLocalTmpPath, out DocumentOpenResultEnu pOpenResults);
                            }
                            else
                            {
                                FireOpenDocumentMessage(pLocalTmpPath);
                            }
                            return true;
                        }

                        // Repair opens the file itself when it succeeds, so nothing else is needed
                        // here.
                        if (TryFixBrokenLink(pRecent, pLocalTmpPath))
                        {
                            return true;
                        }

                        // Execution then reaches the final return true, so a broken link is not
                        // reported to the caller as a failure.
                        PresentBrokenLinkAlert(pRecent);
                    }
                }
            }
            catch (Exception pException)
            {
                Logger.LogErr(pException);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Repairs a non-synced entry whose path contains "Documents" by moving it under
        /// CoreUtilities.DocumentsFolder. Example: "X:\old\Documents\a.pdf" gives an empty
        /// remainder, so the candidate is &lt;DocumentsFolder&gt;\a.pdf. If that file exists, the
        /// row's sPath is rewritten and saved, and the file is opened.
        /// </summary>
        private bool TryFixBrokenLink(IRecentItem pRecent, string fileName)
        {
            //The problem is that the user could've changed the Account Deltas, which changes the Server Root of the account
                        
            string searchString = "Documents";
            // The first occurrence is used, so a "Documents" segment earlier in the path wins over
            // a later one.
            int index = fileName.IndexOf(searchString);

            // Synced entries are never rebased. Their failures reach PresentBrokenLinkAlert as an
            // unable-to-sync message.
            if (pRecent.RecentFileType != RecentFileType.Synced && index != -1)
            {
                // The remainder after "Documents" is taken from the directory only, and the file
                // name is added back on the next line.
                string dirName = Path.GetDirectoryName(fileName);
                // Example: dirName "X:\old\Documents" with index 7 plus 9 characters gives "" as
                // the remainder.
                string newPath = dirName.Substring(index + searchString.Length);

                // Nothing in the database changes unless this candidate exists.
                string newFullLocalPath = Path.Combine(CoreUtilities.DocumentsFolder, newPath, Path.GetFileName(fileName));

                if (File.Exists(newFullLocalPath))
                {
                    try
                    {
                        // Only RecentItemFile and RecentItemPinnedFile entries get their row
                        // updated. Other item types are still opened.
                        RecentItemFile recentItemFile = pRecent as RecentItemFile;

                        if (recentItemFile != null)
                        {
                            recentItemFile.RecentFile.sPath = Path.Combine(CoreUtilities.DocumentsFolder, newPath);
                            DataStore.Update(recentItemFile.RecentFile);
                        }

                        // Handled independently of the cast above, so an object of either type is
                        // covered.
                        RecentItemPinnedFile recentItemPinnedFile = pRecent as RecentItemPinnedFile;

                        if (recentItemPinnedFile != null)
                        {
                            recentItemPinnedFile.PinnedFile.sPath = Path.Combine(CoreUtilities.DocumentsFolder, newPath);
                            DataStore.Update(recentItemPinnedFile.PinnedFile);
                        }

                    }
                    catch (Exception pException)
                    {
                        Logger.LogErr(pException);
                    }

                    // Opens even if the database update threw, since that exception is only
                    // logged.
                    Redline.Documents.Open(newFullLocalPath, out DocumentOpenResultEnu pOpenResults);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the message type by whether the entry is synced. The payload is the entry itself
        /// for the listener to describe.
        /// </summary>
        private void PresentBrokenLinkAlert(IRecentItem pRecent)
        {
            // Synced entries report a sync failure rather than a missing file.
            if (pRecent.RecentFileType == RecentFileType.Synced)
            {
                IReactorMessage message = new ReactorMessage()
                {
                    Type = MESSAGE_UNABLE_TO_SYNC_RECENT,
                    Payload = pRecent
                };

                base.SendMessage(message);
            }
            else
            {
                IReactorMessage message = new ReactorMessage()
                {
                    Type = MESSAGE_BROKEN_LINK,
                    Payload = pRecent
                };

                base.SendMessage(message);
            }
        }

        /// <summary>
        /// Opens a recent folder in the document manager. An account-owned path becomes that
        /// account's document after a login attempt. Otherwise a DocumentsFolderAccount resolves it
        /// and the local folder must exist. Always returns true, including when the alert is shown
        /// or login fails.
        /// </summary>
        public bool LoadRecentFolder(IRecentItem pRecent)
        {
            ACloudStorageDocument pCloudDoc = null;
            // Lookup uses the entry's Path, the same as LoadRecentFile.
            ACloudStorageAccount pCloudAccount = Redline.DocumentInterfaceManager.GetAccountFromPath(pRecent.Path);

            // plugin is added to our known list, and is connected
            if (pCloudAccount != null)
            {
                // Same prefix stripping as LoadRecentFile, with no slash trimming since only the
                // account resolves it.
                string remotePath = pRecent.FullPath.Substring(pCloudAccount.Prefix.Length);

                pCloudDoc = pCloudAccount.GetDocument(remotePath, pRecent.Name, 0, pRecent.LocalPath, pRecent.LocalModificationDate, pRecent.ServerModificationDate, pRecent.Revision, pCloudAccount, CancellationToken.None);
            }
            else
            {
                // Paths that no account owns are resolved through a new DocumentsFolderAccount.
                DocumentsFolderAccount documentsFolderAccount = new DocumentsFolderAccount();

                pCloudDoc = documentsFolderAccount.GetDocument(pRecent.FullPath, pRecent.Name, 0, pRecent.LocalPath, pRecent.LocalModificationDate, pRecent.ServerModificationDate, pRecent.Revision, pCloudAccount, CancellationToken.None);

                // Only the local branch checks existence. Account folders are not checked before
                // the message is sent.
                if (!Directory.Exists(pCloudDoc.FullLocalFile))
                {
                    PresentBrokenLinkAlert(pRecent);

                    return true;
                }
            }

            // Forces directory mode so the document manager treats the payload as a folder.
            pCloudDoc.IsDirectory = true;

            // The message is built before login so the success callback can send it unchanged.
            IReactorMessage message = new ReactorMessage()
            {
                Type = MESSAGE_PRESENT_DOCUMENT_MANAGER,
                Payload = pCloudDoc
            };


            // Try to log the account in first
            if (pCloudAccount != null)
            {
                // On login failure nothing is sent and no alert is shown.
                pCloudAccount.Service.TryLoginBeforeAction(
                    pSucceed: () =>
                    {
                        base.SendMessage(message);
                    },
                    pFail: () => { }
                );
            }
            else
            {
                base.SendMessage(message);
            }

            return true;
        }

        /// <summary>
        /// Dispatches on IsDirectory, which is set on pinned and converted items.
        /// </summary>
        public bool LoadRecent(IRecentItem pRecent)
        {
            if (pRecent.IsDirectory)
            {
                return LoadRecentFolder(pRecent);
            }
            else
            {
                return LoadRecentFile(pRecent);
            }
        }

        #endregion WebApplication

        #region StudioHandling
        /// <summary>
        /// To remove a Studio Project File from recents.
        /// </summary>
        public void RemoveFileFromRecents(string pFilename)
        {

            // Unlike RemoveRecentsFile, this leaves m_bUpdateToday and the cache alone. Listeners
            // are told through the event instead.
            DataStore.RemoveFileFromRecents(pFilename);

            Mirilix.Framework.ICoreClassFactory oFactory = Redline.RedlineContainer.GetFactory();
            Mirilix.Core.Utilities.IMainThreadInvoker oInvoker = oFactory.GetMainThreadInvoker();

            // Posted with BeginInvoke on the factory's main-thread invoker, so listeners run on
            // the main thread after this returns.
            oInvoker.BeginInvoke(DoRecentsUpdated);
        }

        /// <summary>
        /// Marks recents dirty so the next GetRecent re-queries, but raises no event.
        /// </summary>
        public void RemoveRecentsFile(IRecentItem pRecent)
        {
            DataStore.RemoveRecentsFile(pRecent);
            m_bUpdateToday = true;
        }

        /// <summary>
        /// Pass-through with no cache invalidation and no notification.
        /// </summary>
        public void RemoveReferencingFiles(IRecentItem pRecent)
        {
            DataStore.RemoveReferencingFiles(pRecent);
        }

        /// <summary>
        /// Records a modified sync file keyed by account hash, name and path. A duplicate key
        /// inserts nothing, but the panel refresh message is sent in both cases.
        /// </summary>
        public void AddModifiedSyncFile(Mirilix.PDF.Sync.ISyncFile pSyncFile)
        {
            IEnumerable<IModifiedSyncFile> pSyncFileEnumerable = DataStore.GetModifiedSyncFiles(pSyncFile.AccountHash, pSyncFile.Name, pSyncFile.Path);

            // Count() runs the whole query just to test for emptiness.
            if (pSyncFileEnumerable.Count() == 0)
            {
                ModifiedSyncFile oNewSyncFile = new ModifiedSyncFile();
                oNewSyncFile.iSyncFileID = CoreUtilities.GetUniqueID();
                oNewSyncFile.sAccountHash = pSyncFile.AccountHash;
                oNewSyncFile.sName = pSyncFile.Name;
                oNewSyncFile.sPath = pSyncFile.Path;

                DataStore.Insert(oNewSyncFile);
            }

            // Sent unconditionally, so listeners refresh even when nothing was inserted.
            FireFileAccessRefreshMessage();
        }

        /// <summary>
        /// Carries no payload. Receivers re-read whatever they display.
        /// </summary>
        private void FireFileAccessRefreshMessage()
        {
            IReactorMessage message = new ReactorMessage()
            {
                Type = MESSAGE_REFRESH_FILE_ACCESS
            };

            base.SendMessage(message);
        }

        /// <summary>
        /// Sent just before a PDF is opened from LoadRecentFile, so the panel closes when the
        /// viewer takes over.
        /// </summary>
        private void FireDismissFileAccessMessage()
        {
            IReactorMessage message = new ReactorMessage()
            {
                Type = MESSAGE_DISMISS_FILE_ACCESS
            };

            base.SendMessage(message);
        }

        /// <summary>
        /// A null sync file is ignored, with no refresh message.
        /// </summary>
        public void DeleteModifiedSyncFile(Mirilix.PDF.Sync.ISyncFile pSyncFile)
        {
            if (pSyncFile != null)
            {
                DeleteModifiedItem(pSyncFile.AccountHash, pSyncFile.Name, pSyncFile.Path);
            }
        }

        /// <summary>
        /// Uses the document's Account.Hash as the key, matching the AccountHash a sync file
        /// carries.
        /// </summary>
        public void DeleteModifiedItem(ACloudStorageDocument pDocument)
        {
            if (pDocument != null)
            {
                DeleteModifiedItem(pDocument.Account.Hash, pDocument.Name, pDocument.Path);
            }
        }

        /// <summary>
        /// Removes every row matching the key, not just the first, then sends a refresh even when
        /// none matched.
        /// </summary>
        private void DeleteModifiedItem(string pAccountHash, string pName, string pPath)
        {
            IEnumerable<IModifiedSyncFile> pSyncFileEnumerable = DataStore.GetModifiedSyncFiles(pAccountHash, pName, pPath);

            foreach (IModifiedSyncFile oSyncFile in pSyncFileEnumerable)
            {
                DataStore.Delete(oSyncFile);
            }

            // Listeners refresh once per call, not once per deleted row.
            FireFileAccessRefreshMessage();
        }

        /// <summary>
        /// Returns a new materialized list each call, so callers can change it without touching the
        /// data store.
        /// </summary>
        public List<IModifiedSyncFile> GetModifiedSyncFiles()
        {
            IEnumerable<IModifiedSyncFile> pSyncFileEnumerable = DataStore.GetModifiedSyncFiles();

            return pSyncFileEnumerable.ToList();
        }

        #endregion StudioHandling
    }
}
