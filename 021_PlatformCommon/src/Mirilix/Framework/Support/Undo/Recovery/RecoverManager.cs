/*
 * Owns the recovery folder and the pair of files kept in it, one of document records and one of
 * transaction items, and ties them to open documents. Setup picks the folder: the primary instance
 * may migrate files from an older Recovery folder, and other instances find a free numbered
 * folder. SetupRecovery then opens or creates both files. RecoverDocuments reopens the chosen
 * documents and replays their stored items into the undo history, while DocumentOpen attaches a
 * recovery record to each local document that opens. Shutdown closes and deletes the files unless
 * a recovery run left documents to keep.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mirilix.PDF;
using static Mirilix.PDF.Documents;

namespace Mirilix.Framework.Support.Undo.Recovery
{
    public class RecoverManager
    {
        #region Public Constants

        /// <summary>
        /// File names inside the recovery folder; both must exist for the folder to count as
        /// holding recovery data.
        /// </summary>
        private const string RECOVERY_DOCUMENT_FILENAME = "RcvrDoc3.brf";
        private const string RECOVERY_ITEM_FILENAME = "RcvrItem3.brf";
        #endregion

        #region Public Variables
        private IUndoManager m_oUndoManager;
        /// <summary>
        /// Record being reopened right now in RecoverDocuments, so that DocumentOpen can hand it to
        /// the document that opens; null outside that loop.
        /// </summary>
        private RecoverDocument m_oRecoverDocInProcess;
        /// <summary>
        /// Recovered records by ID. This exists only while RecoverDocuments runs and is read by
        /// LookupRecoverDoc.
        /// </summary>
        private Dictionary<int, RecoverDocument> m_oRecoverDocLookup;
        /// <summary>
        /// Set false when a recovery run leaves documents unopened, which keeps the files at
        /// Shutdown.
        /// </summary>
        private bool m_bDeleteOnShutdown;
        private bool m_bPrimary;
        private string m_sRecoveryBaseLocation;

        internal static RecoverManager ActiveRecoverManager = null;
        /// <summary>
        /// Static, so the folder chosen by the most recent Setup is the one the static
        /// SetupRecovery and DoesRecoveryFileExist use.
        /// </summary>
        private static string m_sRecoveryFileLocation;
        /// <summary>
        /// Maps each document reopened by RecoverDocuments to its record, so DocumentOpen can
        /// reattach it; entries are removed when the document closes.
        /// </summary>
        private Dictionary<Document, RecoverDocument> m_oRecoveryDocumentMap;
        #endregion

        #region Constructor
        /// <summary>
        /// Computes the base folder under the local app-data folder and listens for document close
        /// events; the folder itself is only chosen and created in Setup.
        /// </summary>
        public RecoverManager(IUndoManager pUndoManager, Boolean pPrimary)
		{
            m_oUndoManager = pUndoManager;
            m_oRecoverDocInProcess = null;
            m_oRecoverDocLookup = null;
            m_bDeleteOnShutdown = true;
            m_bPrimary = pPrimary;
            m_sRecoveryFileLocation = Path.Combine(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(Mirilix.Core.Utilities.IO.BBFolders.AppDataLocal).DirectoryPath, @"Mirilix Software/Revu/Recovery");
            m_sRecoveryBaseLocation = m_sRecoveryFileLocation;
            m_oRecoveryDocumentMap = new Dictionary<Document, RecoverDocument>();

            Redline.Core.Documents.OnDocClose += RecoverManager_OnDocClose;
		}

		/// <summary>
		/// Dropping the mapping means a later open of the same document gets a fresh record from
		/// DocumentOpen.
		/// </summary>
		private void RecoverManager_OnDocClose(Document pDocument)
		{
			if (m_oRecoveryDocumentMap.ContainsKey(pDocument))
            {
                m_oRecoveryDocumentMap.Remove(pDocument);
            }
		}
        #endregion

        #region Operations
        /// <summary>
        /// Makes this the active manager, chooses the recovery folder, and then opens or creates
        /// the files there.
        /// </summary>
        public void Setup( )
        {
            ActiveRecoverManager = this;

            // If Recover Manager is used as a primary rm let's look for addition recovery directories from deprecated installations
            // First off, ensure our primary directory exists
            String pRecoveryFileLocation =  m_sRecoveryBaseLocation; 
            if (!Directory.Exists(pRecoveryFileLocation))
                Directory.CreateDirectory(pRecoveryFileLocation);

            PDF.Util.PDFUtil.Report.MsgSilent( "RecoverManager.Setup()" );

            if (m_bPrimary)
            {
            // If this is the first instance of the application then it should also try
            // to find files from an older installation.
                if (Directory.GetFiles(pRecoveryFileLocation).Length == 0)
                {
                    string revuDataDirectory = Path.Combine(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(Mirilix.Core.Utilities.IO.BBFolders.AppDataLocal).DirectoryPath, "Mirilix Software", "Revu");
                    // Any folder whose name starts with Recovery matches, including the primary
                    // folder itself, which the path comparison below skips.
                    String[] recoveryFolders = Directory.GetDirectories(revuDataDirectory, "Recovery*");
                    foreach (String subdir in recoveryFolders)
                    {
                        if (subdir != pRecoveryFileLocation)
                    {
                            // Each candidate holding both files is tested by opening each file
                            // read-write with FileShare.Read. If another process still holds one,
                            // File.Open throws and the empty catch moves on to the next folder.
                            try
                            {
                        // Make sure the files in the folder exist
                                string recoveryDocumentFilename = Path.Combine(subdir, RECOVERY_DOCUMENT_FILENAME);
                                string recoveryItemFilename     = Path.Combine(subdir, RECOVERY_ITEM_FILENAME);

                                if (File.Exists(recoveryDocumentFilename) && File.Exists(recoveryItemFilename))
                        {
                            // Ensure they are not opened by some other process.
                            FileStream recoveryDocStream = File.Open(
                                recoveryDocumentFilename,
                                FileMode.Open,
                                System.IO.FileAccess.ReadWrite,
                                FileShare.Read);
                            recoveryDocStream.Close();

                            recoveryDocStream = File.Open(
                                recoveryItemFilename,
                                FileMode.Open,
                                System.IO.FileAccess.ReadWrite,
                                FileShare.Read);
                            recoveryDocStream.Close();
                                    
                                    // Move them to the new location
                                    string newRecDocFilename  = Path.Combine(pRecoveryFileLocation, RECOVERY_DOCUMENT_FILENAME);
                                    string newRecItemFilename = Path.Combine(pRecoveryFileLocation, RECOVERY_ITEM_FILENAME);

                                    // A folder that passes is copied into the primary folder, then
                                    // its files and the folder itself are deleted.
                                    File.Copy(recoveryDocumentFilename, newRecDocFilename);
                                    File.Copy(recoveryItemFilename, newRecItemFilename);

                                    // Remove the old files and dir.(It should be empty now)
                                    File.Delete(recoveryDocumentFilename);
                                    File.Delete(recoveryItemFilename);

                                    Directory.Delete(subdir);

                                    // Only the first usable folder is migrated.
                                    break;
                        }
                    }
                            catch {}
                        }
                }
            }
            }
            else
            {
                // If not primary and we are a different process in the same app domain we gave to have a way to pass this info back
                int i = 1;
                // Non-primary instances take the first numbered folder that is missing or empty.
                // With Recovery1 holding files and Recovery2 absent, i runs 1 then 2, and
                // Recovery2 is created.
                do
                {
                    pRecoveryFileLocation = m_sRecoveryBaseLocation + (i++);
                }
                while ( Directory.Exists(pRecoveryFileLocation) && ( Directory.GetFiles(pRecoveryFileLocation).Length != 0 ) );

                if ( !Directory.Exists(pRecoveryFileLocation) )
                    Directory.CreateDirectory(pRecoveryFileLocation);
            }

            // The chosen folder becomes the static location that SetupRecovery reads.
            m_sRecoveryFileLocation = pRecoveryFileLocation;
            SetupRecovery();          
        }

        /// <summary>
        /// Takes the directory from the file name before RecoverDocument.Shutdown clears it. Both
        /// files are closed and deleted, and a non-primary instance also removes its numbered
        /// folder, while the primary keeps its folder. Nothing is touched when m_bDeleteOnShutdown
        /// is false.
        /// </summary>
        public void Shutdown( )
        {
            if (m_bDeleteOnShutdown)
            {
                String sRecoveryDirectory = Path.GetDirectoryName(RecoverDocument.RECOVER_DOC_FILENAME);
                RecoverDocument.Shutdown( );
                RecoverTransactionItem.Shutdown( );

                // Delete the file if it's not the primary
                if (!m_bPrimary)
                   Directory.Delete(sRecoveryDirectory);
            }
        }

        /// <summary>
        /// Checks the folder from the last Setup for both files.
        /// </summary>
        public static bool DoesRecoveryFileExist()
        {
            string pRecoveryFileLocation =  m_sRecoveryFileLocation;
            string sRecoverDocFileName = Path.Combine(pRecoveryFileLocation, RECOVERY_DOCUMENT_FILENAME );
            string sRecoverItemFileName  = Path.Combine(pRecoveryFileLocation, RECOVERY_ITEM_FILENAME );
            if (File.Exists(sRecoverDocFileName) && File.Exists(sRecoverItemFileName))
            {
                return true;
                }

            return false;
                }

        /// <summary>
        /// When both files are present, they are opened as they are and the container starts
        /// recovery from them. Otherwise both are created empty, which also truncates a lone file
        /// left without its partner.
        /// </summary>
        public static void SetupRecovery( )
        {
            PDF.Util.PDFUtil.Report.MsgSilent( "RecoverManager.SetupRecovery()" );

            string pRecoveryFileLocation =  m_sRecoveryFileLocation;
            string sRecoverDocFileName = Path.Combine(pRecoveryFileLocation, RECOVERY_DOCUMENT_FILENAME );
            string sRecoverItemFileName  = Path.Combine(pRecoveryFileLocation, RECOVERY_ITEM_FILENAME );
            if (File.Exists(sRecoverDocFileName) && File.Exists(sRecoverItemFileName))
            {
                PDF.Util.PDFUtil.Report.MsgSilent("RecoverManager.Recovering Documents");
                RecoverDocument.Setup( sRecoverDocFileName, FileMode.Open );
                RecoverTransactionItem.Setup( sRecoverItemFileName, FileMode.Open );
                Redline.Core.Container.RecoverDocuments();
            }
            else
            {
                PDF.Util.PDFUtil.Report.MsgSilent("RecoverManager.Else case finish setup");
                RecoverDocument.Setup( sRecoverDocFileName, FileMode.Create );
                RecoverTransactionItem.Setup( sRecoverItemFileName, FileMode.Create );
                }
            }

        /// <summary>
        /// True when two records with status Found share the same FileName, compared with
        /// case-sensitive string equality. Records with any other status are ignored, so a Found
        /// and a New record for one path never count as duplicates.
        /// </summary>
        public Boolean DuplicateFoundDocumentsSelected(List<RecoverDocument> pDocumentsToRecover)
        {
            List<String> lFoundDocuments = new List<String>();
            foreach (RecoverDocument aRecoverDoc in pDocumentsToRecover)
            {
                if(aRecoverDoc.Status == RecoverDocument.RecoverDocumentStatus.Found )
                {
                    String sFileName = aRecoverDoc.FileName;
                    if (lFoundDocuments.Contains(sFileName))
                        return true;
                    lFoundDocuments.Add(sFileName);
                }
            }

            return false;
        }

        /// <summary>
        /// Reopens each chosen record and then replays its stored items. Found records reopen their
        /// file, through the cloud account when the DMS path differs from the file name, and New
        /// records create a fresh document under the untagged name; both are set up for recovery
        /// and registered with the undo manager. Records that could not be opened, and NotFound and
        /// Later records, clear m_bDeleteOnShutdown so the files survive Shutdown; other statuses
        /// are skipped.
        /// </summary>
        public void RecoverDocuments(List<RecoverDocument> pDocumentsToRecover)
        {
            try
            {
                m_oRecoveryDocumentMap.Clear( );
                if( pDocumentsToRecover != null &&
                    pDocumentsToRecover.Count > 0   )
                {
                    PDF.Util.PDFUtil.Report.MsgSilent( "RecoverManager.RecoverDocuments" );
                    m_oRecoverDocLookup = new Dictionary<int, RecoverDocument>();

                    foreach (RecoverDocument aRecoverDoc in pDocumentsToRecover)
                    {
                        PDF.Util.PDFUtil.Report.MsgSilent("RecoverManager.RecoverDocuments:  " + aRecoverDoc.FileName);
                        // Set before opening so that DocumentOpen, if called during the open,
                        // attaches this record rather than creating a new one.
                        m_oRecoverDocInProcess = aRecoverDoc;

                        Document oDocument = null;
                        RecoverDocument oRecDocument = aRecoverDoc;

                        switch (aRecoverDoc.Status)
                        {
                            case RecoverDocument.RecoverDocumentStatus.Found:

                                // Open as temp since there are changes.
                                DocumentOpenResultEnu enuRet = DocumentOpenResultEnu.NONE;

                                // A non-empty DMS path that differs from the file name marks a
                                // cloud document. The comparison ignores case, so a DMS path equal
                                // to the file name in another case still opens locally.
                                if (!string.IsNullOrEmpty(aRecoverDoc.DMSPath) && string.Compare(aRecoverDoc.DMSPath, aRecoverDoc.FileName, StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    Framework.Doc.Interface.ACloudStorageAccount account = Redline.Core.DocumentInterfaceManager.GetAccountFromPath(aRecoverDoc.DMSPath);
                                    if (account != null)
                                    {
                                        var recentItem = Redline.Factory.FileAccessFactory.FileAccessViewModel.FindRecentItem(aRecoverDoc.DMSPath);

                                        // recentItem is null when the DMS path is not in the
                                        // recent-items list; the document is then left unopened.
                                        if (recentItem != null)
                                        {
                                        var combinedServicePath = recentItem.FullPath;
                                        // The service path is the recent item's full path with the
                                        // account prefix removed.
                                        var servicePath = combinedServicePath.Substring(account.Prefix.Length);

                                        Framework.Doc.Interface.ACloudStorageDocument document = account.GetDocument(servicePath, recentItem.Name, 0, recentItem.LocalPath, recentItem.LocalModificationDate, recentItem.ServerModificationDate, recentItem.Revision, account, System.Threading.CancellationToken.None);

                                        oDocument = Redline.Core.Documents.Open(aRecoverDoc.FileName, true, ref enuRet, false,
                                            document, null);
                                        }
                                    }
                                }
                                else
                                {
                                    oDocument = Redline.Core.Documents.Open(aRecoverDoc.FileName, true, ref enuRet, null);
                                }

                                // enuRet stays NONE when the cloud branch finds no account or no
                                // recent item, so such records are kept for a later run, just like
                                // a cancelled open.
                                switch (enuRet)
                                {
                                    case DocumentOpenResultEnu.NONE:
                                    case DocumentOpenResultEnu.CANCELLED:
                                        m_bDeleteOnShutdown = false;
                                        continue;
                                    default:
                                        // Setup recover Document so that undo will work
                                        oDocument.RecoverSetup();
                                        m_oUndoManager.DocumentRecoverInit(oDocument );
                                        break;
                                }
                                break;

                            case RecoverDocument.RecoverDocumentStatus.New:
                                // Start with a new Document
                                oDocument = Redline.Core.Documents.CreateNewDocument(aRecoverDoc.FileName.Substring(RecoverDocument.TAG_NEW_FILE.Length), true );
                                oDocument.RecoverSetup( );
                                m_oUndoManager.DocumentRecoverInit(oDocument );
                                break;

                            case RecoverDocument.RecoverDocumentStatus.NotFound:
                            case RecoverDocument.RecoverDocumentStatus.Later:
                                m_bDeleteOnShutdown = false;
                                continue;
                            default:
                                continue;
                        }

                        

                        // A document already in the map is skipped entirely, including the lookup
                        // below, so only its first record has its items replayed.
                        if( oDocument != null && oRecDocument != null )
                        {
                            if (m_oRecoveryDocumentMap.ContainsKey(oDocument))
                                continue;
                            m_oRecoveryDocumentMap.Add(oDocument, oRecDocument);
                        }
                        // Only records whose documents were opened or created reach the lookup,
                        // and so the replay below.
                        m_oRecoverDocLookup.Add(aRecoverDoc.ID, aRecoverDoc );
                    }
                    // Items are grouped by record ID, the same ID each record wrote them under.
                    Dictionary<int, List<RecoverTransactionItem>> dictRecoverItems = RecoverTransactionItem.ReadAll();
                    foreach( RecoverDocument aRecoverDoc in m_oRecoverDocLookup.Values )
                    {
                        List<RecoverTransactionItem> listRecoverItems = null;

                        if (dictRecoverItems.TryGetValue(aRecoverDoc.ID, out listRecoverItems))
                        {
                            int nextIndex = 0;
                            int curGeneration = 0;
                            DocumentTransaction doctrans = DocumentTransaction.Recover(aRecoverDoc.Document, DocTransRebuildEnum.ApplyClipping);

                            int count = listRecoverItems.Count;
                            // Don't recover what was doe by the UI cancel
                            int lastIndex = aRecoverDoc.UndoIndex;
                            int prevItemIndex = listRecoverItems[count - 1].Index;
                            // A negative UndoIndex counts undone groups. The loop walks back from
                            // the end and drops one run of equal Index values per step. With
                            // indices 0,0,1,2,2 and UndoIndex -1, count falls to 2, where Index 1
                            // differs from 2, then returns to 3, so items 0 to 2 are replayed and
                            // the undone group 2 is not.
                            while ((lastIndex < 0) &&
                                    (count > 0))
                            {
                                if (prevItemIndex != listRecoverItems[--count].Index)
                                {
                                    prevItemIndex = listRecoverItems[count].Index;
                                    ++lastIndex;
                                    ++count;
                                }
                            }

                            // nextIndex ends as the highest replayed Index plus one, and
                            // SetCurrentIndex resumes the record's group index from it.
                            for (int i = 0; i < count; i++)
                            {
                                RecoverTransactionItem oRecoverTransItem = listRecoverItems[i];

                                nextIndex = Math.Max(nextIndex, oRecoverTransItem.Index + 1);
                                curGeneration = Math.Max(curGeneration, oRecoverTransItem.Index + 1);

                                doctrans.TransItemRecoverItem(oRecoverTransItem.DocumentTransactionItem);
                            }

                            aRecoverDoc.SetCurrentIndex(nextIndex, curGeneration);

                            // The replayed transaction is added to the undo history and redone,
                            // which applies the recovered changes before the document is rebuilt
                            // and activated.
                            if (aRecoverDoc.UndoDocument != null)
                            {
                                aRecoverDoc.UndoDocument.AddUndoRecover(doctrans);
                                aRecoverDoc.UndoDocument.Redo();
                            }

                            if (aRecoverDoc.Document != null)
                            {
                                aRecoverDoc.Document.Rebuild();
                                Redline.Core.Documents.ActivateNewDocument(aRecoverDoc.Document);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared even on failure, so once recovery ends LookupRecoverDoc returns null and
                // DocumentOpen stops matching by name.
                m_oRecoverDocLookup = null;
                m_oRecoverDocInProcess = null;
            }
        }

        /// <summary>
        /// Gives each opened local document a recovery record; temporary and remote documents get
        /// none. A document reopened by RecoverDocuments gets its existing record back, linked in
        /// both directions.
        /// </summary>
        public void DocumentOpen(IUndoDocument pUndoDocument)
        {
            if (pUndoDocument != null)
            {
                Document document = pUndoDocument.Document;
                if (!document.IsTemp && !document.IsRemote)
                {
                    if (m_oRecoveryDocumentMap.ContainsKey(document))
                    {
                        RecoverDocument currentRecoverDocument = m_oRecoveryDocumentMap[document];
                        pUndoDocument.RecoverDocumentAttach(currentRecoverDocument);
                        currentRecoverDocument.UndoDocumentAttach(pUndoDocument);
                    }
                    else
                    {
                        // While a record is being recovered, a document whose local file name
                        // matches it takes that record; for New records the new-file tag is
                        // stripped before comparing. Clearing m_oRecoverDocInProcess keeps a
                        // second document from taking it too.
                        if (m_oRecoverDocInProcess != null)
                        {
                            if ((m_oRecoverDocInProcess.Status == RecoverDocument.RecoverDocumentStatus.New &&
                                 m_oRecoverDocInProcess.FileName.Substring(RecoverDocument.TAG_NEW_FILE.Length) == document.LocalFileName)
                                ||
                                m_oRecoverDocInProcess.FileName == document.LocalFileName)
                            {
                                pUndoDocument.RecoverDocumentAttach(m_oRecoverDocInProcess);
                                m_oRecoverDocInProcess.UndoDocumentAttach(pUndoDocument);
                                m_oRecoverDocInProcess = null;
                                return;
                            }
                        }

                        // Otherwise a fresh record with the next ID is made; it takes no slot in
                        // the file until its first write.
                        RecoverDocument oRecoverDoc = new RecoverDocument(pUndoDocument);
                        pUndoDocument.RecoverDocumentAttach(oRecoverDoc);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null outside RecoverDocuments, since the lookup exists only during that call.
        /// </summary>
        public RecoverDocument LookupRecoverDoc( int pDocID )
        {
            RecoverDocument oRecoverDoc = null;
            if (m_oRecoverDocLookup != null &&
                m_oRecoverDocLookup.TryGetValue(pDocID, out oRecoverDoc))
            {
                return oRecoverDoc;
            }
            return null;
        }

        /// <summary>
        /// Forces deletion. Shutdown closes and deletes both files, and Setup then creates new
        /// empty ones. For the primary instance, a folder left empty also makes Setup look for
        /// older Recovery folders to migrate again.
        /// </summary>
        public void ClearRecoveryDocuments( )
        {
            m_bDeleteOnShutdown = true; // Make sure we shut the files down.
            Shutdown( );
            Setup( );
        }
        #endregion
    }
}
