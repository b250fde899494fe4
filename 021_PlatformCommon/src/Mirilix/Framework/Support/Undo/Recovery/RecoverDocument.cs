/*
 * Keeps one fixed-size binary record per open document in a shared recovery file, so that the
 * documents and their undo position can be found again after a crash. All instances share one
 * static FileStream. Setup opens it, and Shutdown closes it and deletes the file; Setup must run
 * before any read or write. Each live instance remembers the byte offset of its own slot. It
 * writes the whole record on its first write, afterwards rewrites only its ID and undo index as
 * AddUndo, Undo and Redo run, and WriteClose marks the slot closed. ReadAll walks the file record
 * by record through Read and ReadData, which classify each entry against the file on disk.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Mirilix.Framework.Support.Undo.Recovery
{
    public class RecoverDocument
    {
        #region Public Enums

        /// <summary>
        /// States a record can be in. ReadData only produces Closed, New, Found, Invalid or
        /// NotFound, and a record read from too short a tail stays None. Remove, Later, Recovered
        /// and Opened are set only through the Status setter.
        /// </summary>
        public enum RecoverDocumentStatus
        {
            None,
            Closed,
            Invalid,
            New,
            Found,
            NotFound,
            Remove,
            Later,
            Recovered,
            Opened,
        }
        #endregion

        #region Public Constants

        /// <summary>
        /// Number of chars in each of the two path fields. Shorter paths are padded with zero chars
        /// up to this length, and ReadData trims the padding off again.
        /// </summary>
        public const int MAX_PATH_LENGTH = 1024;

        #endregion

        #region Private Constants

        /// <summary>
        /// Fixed size of one record: two Int32 (8), three Int64 (24) and two path fields of
        /// MAX_PATH_LENGTH chars written as UTF-16, two bytes a char (2 x 2048), which adds to
        /// 4128 bytes. ReadAll uses this value to decide whether another whole record remains.
        /// </summary>
        private const int RECOVER_DOCUMENT_RECORD_SIZE = 2 * sizeof(int) + 3 * sizeof(long) + 2 * MAX_PATH_LENGTH * 2;
        /// <summary>
        /// Prefix written before the local file name of a document that has never been saved;
        /// RecoverManager strips it again with Substring(TAG_NEW_FILE.Length).
        /// </summary>
        public  const string                TAG_NEW_FILE       = "<new>";
        private const string                TAG_CLOSED_FILE    = "<closed>";

        #endregion

        #region Private Variables
        /// <summary>
        /// Last ID handed out, shared by all instances. The public constructor and WriteClose
        /// pre-increment it, and ReadData raises it past every ID it reads, so IDs handed out
        /// afterwards stay above those already in the file.
        /// </summary>
        private static int                          RECOVERY_DOCUMENT_ID_ROOT = 0;

        /// <summary>
        /// Path of the open recovery file; RecoverManager.Shutdown reads it to find the folder
        /// before it is cleared.
        /// </summary>
        internal static string                      RECOVER_DOC_FILENAME;
        /// <summary>
        /// One stream shared by every record; each read or write seeks to its own slot first.
        /// </summary>
        private static FileStream                   RECOVER_DOC_STREAM;

        private IUndoDocument                       m_oUndoDocument;
        private RecoverDocumentStatus               m_eRecoverDocStatus;
        private String                              m_sFilePath;
        private String                              m_sDMSPath;
        /// <summary>
        /// Byte offset of this record's slot in the stream, or -1 when it has none yet. -1 makes
        /// WriteData append a new slot and makes ReadData start at the stream's current position.
        /// </summary>
        private long                                m_oRecoverDocStreamPos;
        private int                                 m_iRecoverDocID;
        /// <summary>
        /// Group index and generation are passed with each item to RecoverTransactionItem.Write;
        /// SetCurrentIndex restores them after recovery.
        /// </summary>
        private int                                 m_iTransGroupIndex;
        private int                                 m_iTransGeneration;
        /// <summary>
        /// Zero when nothing is undone. Undo lowers it by one per step and Redo raises it, so -2
        /// means two groups are currently undone. AddUndo resets it to zero when it is nonzero.
        /// </summary>
        private int                                 m_iUndoIndex;
		#endregion

        #region Constructor
        /// <summary>
        /// Record for a live document: it takes the next shared ID but gets no slot until its first
        /// WriteData.
        /// </summary>
        internal RecoverDocument( IUndoDocument pUndoDocument )
		{
            m_sFilePath = null;
            m_sDMSPath = null;
            m_eRecoverDocStatus = RecoverDocumentStatus.None;
            m_oUndoDocument = pUndoDocument;
            m_oRecoverDocStreamPos = -1;
            m_iRecoverDocID = ++RECOVERY_DOCUMENT_ID_ROOT;
            m_iUndoIndex = 0;
            m_iTransGroupIndex = 0;
            m_iTransGeneration = 0;
		}

		/// <summary>
		/// Empty record for Read; the ID stays -1 and the status stays at the default None until
		/// ReadData fills them.
		/// </summary>
		private RecoverDocument( )
		{
            m_oUndoDocument = null;
            m_sFilePath = null;
            m_sDMSPath = null;
            m_oRecoverDocStreamPos = -1;
            m_iRecoverDocID = -1;
            m_iUndoIndex = 0;
            m_iTransGroupIndex = 0;
            m_iTransGeneration = 0;
		}
        #endregion

        #region Public Static Functions
        /// <summary>
        /// Points the shared stream at a recovery file, closing any stream already open.
        /// FileMode.Open keeps the existing records for ReadAll, and FileMode.Create starts an
        /// empty file. FileShare.Read lets other processes read the file, but not write it, while
        /// it is held.
        /// </summary>
        internal static void Setup( String pRecoverDocFileName, FileMode pFileMode )
        {
            RECOVER_DOC_FILENAME = pRecoverDocFileName;
            if (RECOVER_DOC_STREAM != null)
                RECOVER_DOC_STREAM.Close();
            RECOVER_DOC_STREAM = new FileStream( RECOVER_DOC_FILENAME, pFileMode, 
                                                 System.IO.FileAccess.ReadWrite, FileShare.Read );
        }

        /// <summary>
        /// Closes the shared stream and deletes the recovery file; errors are reported rather than
        /// thrown.
        /// </summary>
        internal static void Shutdown( )
        {
            try
            {
                if ( RECOVER_DOC_STREAM != null )
                    RECOVER_DOC_STREAM.Close( );
                RECOVER_DOC_STREAM = null;
                if ( RECOVER_DOC_FILENAME != null )
                    File.Delete( RECOVER_DOC_FILENAME );
                    RECOVER_DOC_FILENAME = null;
            }
            catch (Exception ex)
            {
                Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// True only when the file exists, the stream is open and at least one byte has been
        /// written.
        /// </summary>
        public static bool RecoveryFilesExist()
        {
            if (File.Exists(RECOVER_DOC_FILENAME) && RECOVER_DOC_STREAM != null && RECOVER_DOC_STREAM.Length > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Reads records from the stream's current position to the end. The loop runs while a whole
        /// record of RECOVER_DOCUMENT_RECORD_SIZE bytes remains, and at most 100 times. A file of
        /// 8300 bytes gives two reads of 4128 bytes and leaves 44 bytes unread. Records that are
        /// None, Closed or Invalid are dropped, and the rest are returned in file order.
        /// </summary>
        public static List<RecoverDocument> ReadAll( )
        {
            List<RecoverDocument> aList = new List<RecoverDocument>();

            int recursionProtection = 0;
            while (RECOVER_DOC_STREAM.Position + RECOVER_DOCUMENT_RECORD_SIZE <= RECOVER_DOC_STREAM.Length && // check for end of file to prevent infinite loop
                recursionProtection < 100)
            {
                ++recursionProtection;
                try
                {
                    RecoverDocument aRecoverDoc = RecoverDocument.Read();
                    switch (aRecoverDoc.Status)
                    {
                        case RecoverDocumentStatus.None:
                        case RecoverDocumentStatus.Closed:
                        case RecoverDocumentStatus.Invalid:
                            break;

                        default:
                            aList.Add(aRecoverDoc);
                            break;
                    }
                }
                catch ( Exception ex )
                {
                    // After a failed read, the loop condition is tested again against whatever the
                    // shared stream holds once ClearRecoveryDocuments has run.
                    Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
                    // truncated items or doc recovery file corruption, just clear files as there's not much to be done if one RD item is missing
                    // could retain valid data, but not much to go on here
                    Redline.Core.Container.UndoManager.RecoveryManager.ClearRecoveryDocuments();
                }
            }
            return aList;
        }

        /// <summary>
        /// Reads the record at the stream's current position into a new instance; reading moves the
        /// stream on to the next slot.
        /// </summary>
        public static RecoverDocument Read()
        {
            RecoverDocument newRecoverDoc = new RecoverDocument();
            newRecoverDoc.ReadData();
            return newRecoverDoc;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Fills this record from its slot. With no slot yet, it claims the current position, but
        /// only if a whole record remains there; otherwise it returns and leaves the status
        /// unchanged. With a slot, it seeks back to it first, which is how ResetStatus re-reads a
        /// record.
        /// </summary>
        private void ReadData()
        {
            if (m_oRecoverDocStreamPos == -1)
            {
                if (RECOVER_DOC_STREAM.Position + RECOVER_DOCUMENT_RECORD_SIZE <= RECOVER_DOC_STREAM.Length)
                    m_oRecoverDocStreamPos = RECOVER_DOC_STREAM.Position;
                else
                    return;
            }
            else
            {
                RECOVER_DOC_STREAM.Position = m_oRecoverDocStreamPos;
            }

            BinaryReader reader = new BinaryReader(RECOVER_DOC_STREAM, Encoding.Unicode);

            m_iRecoverDocID = reader.ReadInt32();
            // Keeps later IDs unique: reading ID 7 while the root is 3 raises the root to 8, so
            // the next new record gets 9.
            RECOVERY_DOCUMENT_ID_ROOT = Math.Max(m_iRecoverDocID + 1, RECOVERY_DOCUMENT_ID_ROOT);
            m_iUndoIndex = reader.ReadInt32();
            long fileLength = reader.ReadInt64();
            long fileLastModified = reader.ReadInt64();
            long fileCreated = reader.ReadInt64();
            // Trim(new char[1]) strips the zero chars used as padding from both ends of each path
            // field.
            m_sFilePath = new String(reader.ReadChars(MAX_PATH_LENGTH)).Trim(new char[1]);
            m_sDMSPath = new String(reader.ReadChars(MAX_PATH_LENGTH)).Trim(new char[1]);

            // ID -1 is a closed slot, and zero length with the new-file tag is an unsaved
            // document. Otherwise the named file must still exist with the same length, last-write
            // ticks and creation ticks as when written to count as Found; any difference gives
            // Invalid.
            if (m_iRecoverDocID == -1)
                m_eRecoverDocStatus = RecoverDocumentStatus.Closed;
            else if ((fileLength == 0) && m_sFilePath.StartsWith(TAG_NEW_FILE))
                m_eRecoverDocStatus = RecoverDocumentStatus.New;
            else if (File.Exists(m_sFilePath))
            {
                FileInfo aFileInfo = new FileInfo(m_sFilePath);
                if ((fileLength == aFileInfo.Length) &&
                      (fileLastModified == aFileInfo.LastWriteTime.Ticks) &&
                      (fileCreated == aFileInfo.CreationTime.Ticks))
                    m_eRecoverDocStatus = RecoverDocumentStatus.Found;
                else
                    m_eRecoverDocStatus = RecoverDocumentStatus.Invalid;
            }
            else
                m_eRecoverDocStatus = RecoverDocumentStatus.NotFound;
        }
		
        /// <summary>
        /// Writes this record into its slot. With pUndoIndexOnly, only the ID and undo index are
        /// rewritten over the first eight bytes, and the rest of the slot is left as it was. A
        /// record with no slot yet appends one at the end and always writes in full.
        /// </summary>
        private void WriteData( bool pUndoIndexOnly )
        {
            var doc = m_oUndoDocument.Document;

            // With no document, nothing is written and no slot is taken, so a later write
            // appends it.
            if (doc == null)
                return;

            if (m_oRecoverDocStreamPos == -1)
            {
                RECOVER_DOC_STREAM.Seek(0, SeekOrigin.End);
                m_oRecoverDocStreamPos = RECOVER_DOC_STREAM.Position;
                pUndoIndexOnly = false;
            }
            else
                RECOVER_DOC_STREAM.Seek(m_oRecoverDocStreamPos, SeekOrigin.Begin);

            // The DMS path is the cloud service path for cloud documents and the local file name
            // otherwise; RecoverManager compares the two to decide how to reopen.
            string sFilePath = doc.LocalFileName;
            var cloudDocument = doc.DMSDocument as Mirilix.Framework.Doc.Interface.ACloudStorageDocument;
            string dmsPath = cloudDocument != null ? cloudDocument.ServiceFilePathSimple : doc.LocalFileName;

            BinaryWriter oWriter = new BinaryWriter(RECOVER_DOC_STREAM, Encoding.Unicode);

            oWriter.Write(m_iRecoverDocID);
            oWriter.Write(m_iUndoIndex);

            if (!pUndoIndexOnly)
            {
                // An unsaved document writes zeros for length and times plus the tagged name,
                // which is what ReadData recognises as New. For a 9-char name, the field holds 5
                // tag chars, 9 name chars and 1010 zero chars.
                if (doc.IsNew)
                {
                    m_eRecoverDocStatus = RecoverDocumentStatus.New;
                    oWriter.Write((long)0);
                    oWriter.Write((long)0);
                    oWriter.Write((long)0);
                    StringBuilder oBuffer = new StringBuilder();
                    oBuffer.Append(TAG_NEW_FILE);
                    oBuffer.Append( doc.LocalFileName );
                    oWriter.Write( oBuffer.ToString().ToCharArray() );
                    char[] aBuffer = new char[MAX_PATH_LENGTH - TAG_NEW_FILE.Length - doc.LocalFileName.Length];
                    oWriter.Write(aBuffer);

                    // DMS Path
                    oWriter.Write( dmsPath.ToCharArray() );
                    aBuffer = new char[MAX_PATH_LENGTH - dmsPath.Length];
                    oWriter.Write(aBuffer);
                }
                else
                {
                    // A saved document stores the file's length and timestamps, which ReadData
                    // later compares with the file on disk to tell Found from Invalid.
                    m_eRecoverDocStatus = RecoverDocumentStatus.Found;
                    FileInfo aFileInfo = new FileInfo( sFilePath );
                    oWriter.Write(aFileInfo.Length);
                    oWriter.Write(aFileInfo.LastWriteTime.Ticks);
                    oWriter.Write(aFileInfo.CreationTime.Ticks);
                    oWriter.Write(sFilePath.ToCharArray());
                    char[] aBuffer = new char[MAX_PATH_LENGTH - sFilePath.Length];
                    oWriter.Write(aBuffer);

                    // DMS Path
                    oWriter.Write( dmsPath.ToCharArray() );
                    aBuffer = new char[MAX_PATH_LENGTH - dmsPath.Length];
                    oWriter.Write(aBuffer);
                }
            }
            // Pushes the written bytes through to the file at once.
            oWriter.Flush();
        }
		
        /// <summary>
        /// Marks this record's slot closed by writing ID -1 over it, and ReadAll then skips that
        /// slot. The slot is released and a fresh ID is taken, so a later WriteData appends a new
        /// record under a new ID rather than reusing this one. Does nothing if no slot was ever
        /// written.
        /// </summary>
        private void WriteClose( )
        {
            if (m_oRecoverDocStreamPos != -1)
            {
                m_eRecoverDocStatus = RecoverDocumentStatus.Closed;
                RECOVER_DOC_STREAM.Seek(m_oRecoverDocStreamPos, SeekOrigin.Begin);
                m_oRecoverDocStreamPos = -1;
                m_iRecoverDocID = ++RECOVERY_DOCUMENT_ID_ROOT;
                    BinaryWriter oWriter = new BinaryWriter(RECOVER_DOC_STREAM, Encoding.Unicode);
                    oWriter.Write((int)-1);
                    oWriter.Write((int)0);
                    oWriter.Write((long)0);
                    oWriter.Write((long)0);
                    oWriter.Write((long)0);
                    oWriter.Write(TAG_CLOSED_FILE.ToCharArray());
                    char[] aBuffer = new char[252];
                    oWriter.Write(aBuffer);
                    aBuffer = new char[MAX_PATH_LENGTH ];
                    oWriter.Write(aBuffer);

                oWriter.Flush();
            }
        }
        #endregion

        #region Public Properties
        public int ID { get { return m_iRecoverDocID; } }
        /// <summary>
        /// With a live document attached, this is its current local file name. A record read from
        /// disk returns the stored path, which for unsaved documents still begins with the new-file
        /// tag.
        /// </summary>
        public String FileName { get { return m_oUndoDocument == null ? m_sFilePath
                                                                      :  m_oUndoDocument.Document.LocalFileName; } }
        /// <summary>
        /// Same rule as in WriteData for a live document; otherwise the stored DMS path.
        /// </summary>
        internal String DMSPath
        {
            get
            {
                if (m_oUndoDocument == null)
                    return m_sDMSPath;
                var cloudDocument = m_oUndoDocument.Document.DMSDocument as Mirilix.Framework.Doc.Interface.ACloudStorageDocument;
                return cloudDocument != null ? cloudDocument.ServiceFilePathSimple : m_oUndoDocument.Document.LocalFileName;
            }
        }
        public Mirilix.PDF.Document Document { get { return m_oUndoDocument == null ? null : m_oUndoDocument.Document; } }
        public IUndoDocument UndoDocument { get { return m_oUndoDocument; } }
        public RecoverDocumentStatus Status { get { return m_eRecoverDocStatus; }
                                              set { m_eRecoverDocStatus = value; } }
        /// <summary>
        /// Display text for the status; Recovered and Opened have no case of their own and reach
        /// the default, which gives "None".
        /// </summary>
        public String StatusString
        {
            get
            {
                switch( m_eRecoverDocStatus )
                {
                    default:
                    case RecoverDocument.RecoverDocumentStatus.None:
                        return "None";
                    case RecoverDocument.RecoverDocumentStatus.Closed:
                        return "Closed";
                    case RecoverDocument.RecoverDocumentStatus.Invalid:
                        return "Invalid";
                    case RecoverDocument.RecoverDocumentStatus.New:
                        return "New";
                    case RecoverDocument.RecoverDocumentStatus.Found:
                        return "Found";
                    case RecoverDocument.RecoverDocumentStatus.NotFound:
                        return "Not Found";
                    case RecoverDocument.RecoverDocumentStatus.Remove:
                        return "Remove";
                    case RecoverDocument.RecoverDocumentStatus.Later:
                        return "Later";
                }
            }
        }
        public int UndoIndex { get { return m_iUndoIndex; } }
        #endregion

        #region Operations
        /// <summary>
        /// Re-reads the slot to recompute the status against the file on disk.
        /// </summary>
        internal void ResetStatus()
        {
            ReadData();
        }

        /// <summary>
        /// Saving and closing both only close the slot through WriteClose.
        /// </summary>
        public void DocumentSaved( )
        {
            WriteClose();
        }

        public void DocumentClose( )
        {
            WriteClose();
        }

        /// <summary>
        /// Records a new undo group. If the undo index is nonzero, the new group starts a new
        /// generation and the index returns to zero. Only then is the header rewritten and each
        /// transaction item written under this record's ID with the current group index and
        /// generation.
        /// </summary>
        public void AddUndo(IUndoItem pUndoItem)
        {
            ++m_iTransGroupIndex;

            if( m_iUndoIndex != 0 )
            {
                ++m_iTransGeneration;
                m_iUndoIndex = 0;
            }
            WriteData(true);

            // Write Out document transaciton
            var docTransaction = pUndoItem.DocumentTransaction;
            foreach (var docTransactionItem in docTransaction.TransactionItems)
            {
                RecoverTransactionItem.Write(docTransactionItem, m_iRecoverDocID, m_iTransGroupIndex, m_iTransGeneration);
            }
        }

        /// <summary>
        /// Steps both counters back by one group and stores the new undo index; the items
        /// themselves stay in the item file.
        /// </summary>
        public void Undo( )
        {
            --m_iTransGroupIndex;
            --m_iUndoIndex;

            WriteData(true);
        }

        /// <summary>
        /// Reverse of Undo: both counters step forward and the new undo index is stored.
        /// </summary>
        public void Redo( )
        {
            ++m_iTransGroupIndex;
            ++m_iUndoIndex;

            WriteData(true);
        }

        internal void UndoDocumentAttach(IUndoDocument pUndoDocument)
        {
            m_oUndoDocument = pUndoDocument;
        }

        /// <summary>
        /// Used after recovery so that later AddUndo calls continue numbering from the replayed
        /// items.
        /// </summary>
        internal void SetCurrentIndex( int pIndex, int pGeneration )
        {
            m_iTransGroupIndex = pIndex;
            m_iTransGeneration = pGeneration;
        }

        #endregion
    }
}
