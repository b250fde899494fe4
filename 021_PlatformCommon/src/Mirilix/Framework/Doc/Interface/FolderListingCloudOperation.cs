/*
 * Lists a cloud folder by merging server entries with entries cached in the account's local data
 * store. LoadDocuments reads only the local cache when the account is unreachable, the mode is
 * Offline or the folder is local-only. Otherwise it lists the server folder through
 * DirectoryCallback and then adds cached entries the server lacks. Every pass, including recursion
 * into subfolders, appends to the shared file and directory lists, which are then sorted into
 * Contents with directories first.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    using Mirilix.Apple.PDF;
    using TelbeNix;
    using Mirilix.PDF;
    using Mirilix.PDF.Acroform;
    using Mirilix.PDF.Util;
    using SelleTro.Logging;


    using PlatformCommon = PlatformCommon.PlatformCommonUtilities;

    public class FolderListingCloudOperation : CloudOperation<ACloudStorageFolder>
    {
        /// <summary>
        /// Server path of the folder to list. LoadDocuments rewrites it in place to a rooted path,
        /// or to the document's ServerPath when a document is set.
        /// </summary>
        private string m_sFolder;
        private bool m_bRecurse;
        /// <summary>
        /// When set, the listed folder takes its path from this document instead of m_sFolder;
        /// recursion swaps it to each subfolder in turn.
        /// </summary>
        private ACloudStorageDocument m_oDocument;
        private HashSet<string> m_oValidExtensions;
        private CloudStorageMode m_oMode;
        private SortOrder m_eSortOrder;
        /// <summary>
        /// Shared by every pass of one Execute call, including the recursive, offline and
        /// deleted-entry passes, so each pass appends to the same lists.
        /// </summary>
        private List<ACloudStorageDocument> m_oFiles;
        private List<ACloudStorageDocument> m_oDirectories;

        public FolderListingCloudOperation(ACloudStorageAccount pAccount, GetDocumentsParameters pParameters) : base(pAccount, pParameters.Token, null)
        {
            // Unknown is rejected because LoadDocuments needs the mode to choose between online
            // and offline listing.
            if (pParameters.Mode == CloudStorageMode.Unknown)
            {
                throw new ArgumentException("No CloudStorageMode set");
            }
            m_sFolder = pParameters.Folder;
            m_bRecurse = pParameters.Recurse;
            m_oDocument = pParameters.Document;
            if (m_oDocument != null)
            {
                m_sFolder = string.Empty;
            }
            m_oValidExtensions = pParameters.Extensions;
            m_oMode = pParameters.Mode;
            m_eSortOrder = pParameters.SortOrder;

            m_oFiles = new List<ACloudStorageDocument>();
            m_oDirectories = new List<ACloudStorageDocument>();
        }

        public override ACloudStorageFolder Execute()
        {
            Account.CurrentState.Reset();
            var result = new CloudStorageFolder();
            this.LoadDocuments(result);
            return result;
        }

        private bool IsValidFileExtension(string pFile)
        {
            if (m_oValidExtensions == null)
            {
                return Redline.Core.Container.IsValidFileExtension(pFile);
            }
            return Redline.Core.Container.IsValidFileExtension(pFile, m_oValidExtensions);
        }

        /// <summary>
        /// Receives the server listing. The listed folder fills the result's Folder, and each child
        /// becomes a document; files with an invalid extension are skipped, while every subfolder
        /// is kept.
        /// </summary>
        private void DirectoryCallback(ICloudDirectory pFolder, ACloudStorageFolder pDocuments)
        {
            pDocuments.Folder = Account.CreateCloudStorageDocument(pFolder);
            pDocuments.Folder.IsDirectory = true;
            pDocuments.Folder.ServerModificationDate = pFolder.Modified;
            pDocuments.Folder.LocalModificationDate = pFolder.Modified;
            // The root folder gets no revision hash, and IsLocal is true only when the folder's
            // local counterpart exists as a directory.
            if (!Account.IsRoot(Path.Combine(pFolder.Path, pFolder.Name)))
            {
                pDocuments.Folder.Revision = this.Account.GetRevisionHash(pFolder, Token);
            }
            pDocuments.Folder.IsLocal = Directory.Exists(pDocuments.Folder.FullLocalFile);

            foreach (ICloudEntry entry in pFolder)
            {
                var isDirectory = (entry is ICloudDirectory);

                if (!IsValidFileExtension(entry.Name) && !isDirectory)
                    continue;

                var document = Account.CreateCloudStorageDocument(entry);
                document.ServerPath = Path.Combine(entry.Path, entry.Name);
                document.IsDirectory = isDirectory;
                document.FileCount = -1;
                document.FileSize = entry.Size;
                document.ServerModificationDate = entry.Modified;
                document.LocalModificationDate = entry.Modified;
                document.Revision = Account.GetRevisionHash(entry, Token);
                // IsLocal checks for the matching kind on disk at the document's local path: a
                // directory for folders, a file for files.
                document.IsLocal = isDirectory ? Directory.Exists(document.FullLocalFile) : File.Exists(document.FullLocalFile);
                if (isDirectory)
                    m_oDirectories.Add(document);
                else
                    m_oFiles.Add(document);
                {
                    // With recursion on, LoadDocuments runs again on each subfolder, and
                    // results build up in the shared file and directory lists.
                    if (m_bRecurse && isDirectory)
                    {
                        // m_oDocument is saved and restored around the nested call because
                        // LoadDocuments and DoOnline read it to pick the folder; the nested folder
                        // result is discarded.
                        var parentDocument = m_oDocument;
                        m_oDocument = document;
                        this.LoadDocuments(new CloudStorageFolder());
                        m_oDocument = parentDocument;
                    }

                    if (!isDirectory)
                    {
                        document.UpdateState();
                    }
                }
            }
        }

        /// <summary>
        /// Logs the error, then throws the mapped exception from inside the connector callback, so
        /// a failed listing ends Execute with an exception; a 401 becomes a revoked-token
        /// exception.
        /// </summary>
        private static void FailedCallback(int pCode, string pError)
        {
            var sError = string.Format("Error in GetDocumentsInternal ({0}): {1}", pCode, pError);
            PDFUtil.Report.Err(sError);
            CloudUtilities.ThrowConnectorException(pCode, pError);
        }

        private void LoadDocuments(ACloudStorageFolder pDocuments)
        {
            // root or folder
            var documentPath = m_sFolder;
            if (m_oDocument != null)
            {
                documentPath = m_oDocument.ServerPath;
                m_sFolder = m_oDocument.ServerPath;
            }

            // An empty path lists the root. Otherwise a leading slash is added, e.g. Docs/Reports
            // becomes /Docs/Reports, while /Docs stays unchanged because Path.Combine returns a
            // rooted second argument as is.
            if (string.IsNullOrEmpty(m_sFolder))
            {
                documentPath = "/";
                m_sFolder = "/";
            }
            else
            {
                documentPath = Path.Combine("/", documentPath);
                m_sFolder = Path.Combine("/", m_sFolder);
            }
            // Checked before the branch, so a folder that is New or checked out as Deleted is
            // listed from the local cache even when online.
            var isLocalFolder = this.IsLocalFolder(documentPath);

            if (!Account.CheckReachability() || m_oMode == CloudStorageMode.Offline || isLocalFolder)
            {
                pDocuments.Folder = Account.CreateCloudStorageDocument(documentPath);
                pDocuments.Folder.IsDirectory = true;
                DoOffline(documentPath, isLocalFolder);
            }
            else
            {
                // Order matters: DoDeleted skips entries DoOnline already added, so the server
                // listing must fill the lists first, leaving only local-only extras to add.
                DoOnline(pDocuments);
                DoDeleted(documentPath);
            }

            var sw = new Stopwatch();
            sw.Start();

            var eSortOrder = m_eSortOrder;
            // e.g. service Natural and request Natural gives None; with service Natural and any
            // other requested order, the requested order is kept.
            if ((Account.Service.SortOrder == m_eSortOrder) && (Account.Service.SortOrder == SortOrder.Natural))
            {
                eSortOrder = SortOrder.None;
            }

            // Directories always come before files; each group is sorted on its own. Contents is a
            // copy, so a recursive pass leaves the shared directory list without files.
            pDocuments.Contents = new List<ACloudStorageDocument>(Sort(m_oDirectories, eSortOrder));
            pDocuments.Contents.AddRange(Sort(m_oFiles, eSortOrder));
            sw.Stop();
            LoggerUtilities.Logger.Log("DirectoryCallback: " + sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Never true for the root, always true for a document flagged local-only, and otherwise
        /// true when the sync store entry for this path under the account's hash is New or checked
        /// out as Deleted.
        /// </summary>
        private bool IsLocalFolder(string pPath)
        {
            if (pPath == "/")
            {
                return false;
            }
            if (m_oDocument != null && m_oDocument.IsLocalOnly)
            {
                return true;
            }
            var dirName = Path.GetDirectoryName(pPath);
            var fileName = Path.GetFileName(pPath);
            var syncFile = Redline.Core.SyncManager.DataStore.FindFile(dirName, fileName, Account.Hash);
            return syncFile != null && (syncFile.FileState == FileStateType.New || syncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.Deleted);
        }

        private bool IsValidFile(FileSystemInfo pInfo)
        {
            var fileInfo = pInfo as FileInfo;
            // Only files with a valid extension pass; the caller keeps directories by checking for
            // them separately.
            return (fileInfo != null) && IsValidFileExtension(fileInfo.FullName);
        }

        /// <summary>
        /// Reads the cache folder for the remote path one level deep, adding each subdirectory and
        /// each file with a valid extension to the shared lists; a missing cache folder adds
        /// nothing.
        /// </summary>
        private void EnumerateOfflineFiles(string pBaseFolder, Func<string> pCacheFolder, Func<string, ACloudStorageDocument> pCreateCloudDocument, bool pNotOnServerOnly)
        {
            var cacheFolder = pCacheFolder();
            var dirInfo = new DirectoryInfo(cacheFolder);
            if (!dirInfo.Exists)
                return;
            var entities = dirInfo.EnumerateFileSystemInfos();
            foreach (var entity in entities)
            {
                var isDirectory = entity is DirectoryInfo;
                if (!IsValidFile(entity) && !isDirectory)
                    continue;

                var path = GetPathFromInfo(entity, pBaseFolder);
                var name = entity.Name;
                var entityPath = Path.Combine(path, name);

                var document = CreateDocument(pNotOnServerOnly, entityPath, pCreateCloudDocument);
                if (document == null)
                    continue;

                InitializeDocument(entity, document, isDirectory);

                if (isDirectory)
                    m_oDirectories.Add(document);
                else
                    m_oFiles.Add(document);
            }
        }

        /// <summary>
        /// Returns null for an entry already in either list, so the deleted-entry pass adds only
        /// entries the server lacks and flags them local-only. The match on ServerPath is exact and
        /// case-sensitive.
        /// </summary>
        private ACloudStorageDocument CreateDocument(bool pNotOnServerOnly, string pServerPath, Func<string, ACloudStorageDocument> pCreateCloudDocument)
        {
            if (pNotOnServerOnly)
            {
                var findDir = this.m_oDirectories.Find(doc => IsSameDocument(doc, pServerPath));
                var findFile = this.m_oFiles.Find(doc => IsSameDocument(doc, pServerPath));

                if ((findDir != null) || (findFile != null))
                    return null;

                var document = pCreateCloudDocument(pServerPath);
                document.IsLocalOnly = true;
                return document;
            }
            else
            {
                return pCreateCloudDocument(pServerPath);
            }
        }

        private static bool IsSameDocument(ACloudStorageDocument pDoc, string pServerPath)
        {
            return string.Compare(pDoc.ServerPath, pServerPath, StringComparison.InvariantCulture) == 0;
        }

        /// <summary>
        /// pBaseFolder must prefix the entity's path. For example, with base /data, file
        /// /data/A/x.pdf gives /A, directory /data/A/B gives /A, and an entry directly under the
        /// base gives the separator alone.
        /// </summary>
        private static string GetPathFromInfo(FileSystemInfo pEntity, string pBaseFolder)
        {
            string path = string.Empty;
            if (pEntity is FileInfo)
            {
                path = Path.GetDirectoryName(pEntity.FullName);
                path = path.Substring(pBaseFolder.Length);
            }
            else if (pEntity is DirectoryInfo)
            {
                path = pEntity.FullName.Substring(pBaseFolder.Length);
                var i = path.LastIndexOf(Path.DirectorySeparatorChar);
                if (i != -1)
                {
                    path = path.Substring(0, i);
                }
            }

            return string.IsNullOrEmpty(path) ? Path.DirectorySeparatorChar.ToString() : path;
        }

        /// <summary>
        /// Both dates come from the local write time, since there is no server entry here. Sync
        /// data is loaded, and only files are then checked for deletion on the server.
        /// </summary>
        private static void InitializeDocument(FileSystemInfo pEntity, ACloudStorageDocument pCloudDoc, bool pIsDirectory)
        {
            if (pEntity is FileInfo)
            {
                pCloudDoc.FileSize = (pEntity as FileInfo).Length;
            }
            pCloudDoc.IsDirectory = pIsDirectory;
            pCloudDoc.LocalModificationDate = pEntity.LastWriteTimeUtc;
            pCloudDoc.ServerModificationDate = pEntity.LastWriteTimeUtc;
            pCloudDoc.IsLocal = true;
            pCloudDoc.LoadSyncFile();

            if (!pCloudDoc.IsDirectory)
            {
                pCloudDoc.CheckForDeletedOnServer();
            }
        }

        /// <summary>
        /// The leading slash is stripped so Path.Combine keeps the store root; e.g. /Docs under
        /// store root S becomes S/Docs.
        /// </summary>
        private void DoOffline(string pRemoteFolder, bool pDeletedOnServerOnly = false)
        {
            this.EnumerateOfflineFiles(Account.DataStoreLocation,
                                       () => Path.Combine(Account.DataStoreLocation, PlatformCommon.StripLeadingForwardSlash(pRemoteFolder)),
                                       Account.CreateCloudStorageDocument,
                                       pDeletedOnServerOnly);
        }

        private void DoDeleted(string pRemoteFolder)
        {
            this.DoOffline(pRemoteFolder, true);
        }

        /// <summary>
        /// With a document, lists that folder and then caches its sync file; without one, lists the
        /// root. Results go to DirectoryCallback and failures to FailedCallback.
        /// </summary>
        private void DoOnline(ACloudStorageFolder pDocuments)
        {
            if (m_oDocument != null)
            {
                ICloudDirectory directory = m_oDocument.GetCloudDocument() as ICloudDirectory;

                this.Account.GetDirectory(directory,
                                          folderListing => DirectoryCallback(folderListing, pDocuments),
                                          FailedCallback, Token);

                m_oDocument.CacheSyncFile();
            }
            else
            {
                Account.GetRootDirectory(folderListing => DirectoryCallback(folderListing, pDocuments),
                                         FailedCallback, Token);
            }
        }
    }
}
