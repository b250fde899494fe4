/*
 * Saves document transaction items to one shared temporary file and reads them back for recovery.
 * Setup opens the file into static state that every instance uses, so it must run before Write,
 * ReadRedo or ReadAll; Shutdown closes the file and deletes it. Each record is three Int32 values
 * (recovery document ID, index, generation) followed by the item's own payload. Each instance
 * remembers its record's offset so the record can be rewritten or re-read in place. ReadAll scans
 * records from the current position, groups them per document and drops entries that later records
 * replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.PDF;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Support.Undo.Recovery
{
    /// <summary>
    /// A RecoverTransactionItem is a single item in a list of transactions saved to disk.
    /// </summary>
    public class RecoverTransactionItem : ITransactionItemSerializer
    {
        /// <summary>
        /// Shared by all instances; only Setup and Shutdown set or clear these.
        /// </summary>
        private static String RECOVER_TRANSITEM_FILENAME = null;
        private static FileStream RECOVER_TRANSITEM_STREAM;

        /// <summary>
        /// Offset of this item's record in the shared stream; -1 means no record has been written
        /// or read yet.
        /// </summary>
        private long m_oRecoverTransItemStreamPos;
        private int m_iRecoverDocID;
        private int m_iIndex;
        private int m_iGeneration;
        private ADocumentTransactionItem m_oDocTransItem;
        /// <summary>
        /// Used only for reading; -1 marks each field as unknown until ReadDataRedo fills it.
        /// </summary>
        private RecoverTransactionItem()
        {
            m_iRecoverDocID = -1;
            m_iIndex = -1;
            m_iGeneration = -1;
            m_oRecoverTransItemStreamPos = -1;
            m_oDocTransItem = null;
        }
        private RecoverTransactionItem(ADocumentTransactionItem pDocTransItem, int pRecoverDocID, int pTransItemIndex, int pTransGeneration)
        {
            m_iRecoverDocID = pRecoverDocID;
            m_iIndex = pTransItemIndex;
            m_iGeneration = pTransGeneration;
            m_oRecoverTransItemStreamPos = -1;
            m_oDocTransItem = pDocTransItem;
            // Writing happens during construction, so each new instance appends one record at
            // once.
            this.WriteData();
        }
        /// <summary>
        /// Read all transactions. Do not close readStream; leave it open so you can read a Document Stream and add it to the target document.
        /// </summary>
        internal static Dictionary<int, List<RecoverTransactionItem>> ReadAll()
        {
            Dictionary<int, List<RecoverTransactionItem>> tranDictionary = new Dictionary<int, List<RecoverTransactionItem>>();
            int tran = 0;
            try
            {
                // Stops at the end of the stream or after ten million records, starting from
                // wherever the stream currently is.
                while ((RECOVER_TRANSITEM_STREAM.Position <= (RECOVER_TRANSITEM_STREAM.Length - 1)) && tran < 10000000)
                {
                    ++tran;
                    List<RecoverTransactionItem> tranList = null;
                    RecoverTransactionItem tranItem = ReadRedo();
                    if (!tranDictionary.TryGetValue(tranItem.RecoverDocID, out tranList))
                    {
                        tranList = new List<RecoverTransactionItem>();
                        tranDictionary.Add(tranItem.RecoverDocID, tranList);
                    }
                    // Walking back from the end, drops entries with a higher index, or with the
                    // same index and a lower generation, and stops at the first entry kept.
                    // Example: with indexes 0, 1 and 2 at generation 0, a new item with index 1
                    // and generation 1 removes 2, then removes 1, keeps 0, and the list becomes 0
                    // followed by the new 1.
                    for (int i = tranList.Count - 1; i >= 0; --i)
                    {
                        if ((tranList[i].Index > tranItem.Index) || ((tranList[i].Index == tranItem.Index) && (tranList[i].Generation < tranItem.Generation)))
                        {
                            tranList.RemoveAt(i);
                        }
                        else
                        {
                            break;
                        }
                    }
                    tranList.Add(tranItem);
                }
            }
            catch (Exception e)
            {
                // Any read failure ends the scan; the exception is reported and the items gathered
                // so far are returned.
                PDFUtil.Report.Err(e);
                // likely EOF encountered; ok here.
            }
            return tranDictionary;
        }

        #region File I/O
        /// <summary>
        /// Static variables and methods associated with an open/closed file that contains transaction items.
        /// </summary>
        internal static void Setup(String sRecoverTransItemFileName, FileMode pFileMode)
        {
            RECOVER_TRANSITEM_FILENAME = sRecoverTransItemFileName;
            // Calling Setup again closes the earlier stream first; the new file may be read by
            // others but not written.
            if (RECOVER_TRANSITEM_STREAM != null)
            {
                RECOVER_TRANSITEM_STREAM.Close();
            }
            RECOVER_TRANSITEM_STREAM = new FileStream(RECOVER_TRANSITEM_FILENAME, pFileMode, System.IO.FileAccess.ReadWrite, FileShare.Read);
        }
        internal static void Shutdown()
        {
            try
            {
                if (RECOVER_TRANSITEM_STREAM != null)
                {
                    RECOVER_TRANSITEM_STREAM.Close();
                }
                RECOVER_TRANSITEM_STREAM = null;
                // Errors from closing or deleting are reported, not rethrown.
                if (RECOVER_TRANSITEM_FILENAME != null)
                {
                    File.Delete(RECOVER_TRANSITEM_FILENAME);
                }
                RECOVER_TRANSITEM_FILENAME = null;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        #endregion

        #region Instance Methods (I/O)
        public static RecoverTransactionItem ReadRedo()
        {
            RecoverTransactionItem recoverTransItem = new RecoverTransactionItem();
            recoverTransItem.ReadDataRedo();
            return recoverTransItem;
        }

        public void ReadDataRedo()
        {
            // Read item.
            if (m_oRecoverTransItemStreamPos == -1)
            {
                m_oRecoverTransItemStreamPos = RECOVER_TRANSITEM_STREAM.Position;
            }
            else
            {
                RECOVER_TRANSITEM_STREAM.Seek(m_oRecoverTransItemStreamPos, SeekOrigin.Begin);
            }
            BinaryReader br = new BinaryReader(RECOVER_TRANSITEM_STREAM);
            // Header order must match the order WriteData writes it.
            m_iRecoverDocID = br.ReadInt32();
            m_iIndex = br.ReadInt32();
            m_iGeneration = br.ReadInt32();
            // Get the document.
            RecoverDocument recoverDoc = RecoverManager.ActiveRecoverManager.LookupRecoverDoc(m_iRecoverDocID);
            // An item already loaded is refilled in place; otherwise one is created only if the
            // recovery document is known. For an unknown document the payload is read with a null
            // document and the result discarded, leaving the field null.
            if (m_oDocTransItem != null)
            {
                m_oDocTransItem.ReadDataRedo(br, null);
            }
            else if (recoverDoc != null)
            {
                m_oDocTransItem = ADocumentTransactionItem.ReadRedo(recoverDoc.Document, br);
            }
            else
            {
                ADocumentTransactionItem.ReadRedo((Document)null, br);
            }
        }

        public void ReadDataUndo()
        {
            // Read data.
            if (m_oRecoverTransItemStreamPos == -1)
            {
                m_oRecoverTransItemStreamPos = RECOVER_TRANSITEM_STREAM.Position;
            }
            else
            {
                RECOVER_TRANSITEM_STREAM.Seek(m_oRecoverTransItemStreamPos, SeekOrigin.Begin);
            }
            BinaryReader br = new BinaryReader(RECOVER_TRANSITEM_STREAM);
            m_iRecoverDocID = br.ReadInt32();
            m_iIndex = br.ReadInt32();
            m_iGeneration = br.ReadInt32();
            // Get the target
            if (m_oDocTransItem != null)
            {
                m_oDocTransItem.ReadDataUndo(br, null);
            }
        }

        /// <summary>
        /// Write TransItem to temp file.
        /// </summary>
        internal static RecoverTransactionItem Write(ADocumentTransactionItem pDocTransItem, int pRecoverDocID, int pTransItemIndex, int pTransGeneration)
        {
            return new RecoverTransactionItem(pDocTransItem, pRecoverDocID, pTransItemIndex, pTransGeneration);
        }
        private void WriteData()
        {
            // Write data.
            if (m_oRecoverTransItemStreamPos == -1)
            {
                RECOVER_TRANSITEM_STREAM.Seek(0, SeekOrigin.End);
                m_oRecoverTransItemStreamPos = RECOVER_TRANSITEM_STREAM.Position;
            }
            else
            {
                RECOVER_TRANSITEM_STREAM.Seek(m_oRecoverTransItemStreamPos, SeekOrigin.Begin);
            }
            TransactionWriter tw = new TransactionWriter(RECOVER_TRANSITEM_STREAM);
            tw.Write(m_iRecoverDocID);
            tw.Write(m_iIndex);
            tw.Write(m_iGeneration);
            // The item writes its payload after the header and is passed this instance; Flush then
            // pushes the buffered bytes to the file.
            m_oDocTransItem.WriteData(this, tw);
            tw.Flush();
        }
        #endregion

        /// <summary>
        /// Public accessor
        /// </summary>
        public int RecoverDocID
        {
            get { return m_iRecoverDocID; }
        }
        /// <summary>
        ///  Public accessor
        /// </summary>
        public int Index
        {
            get { return m_iIndex; }
        }
        /// <summary>
        ///  Public accessor
        /// </summary>
        public int Generation
        {
            get { return m_iGeneration; }
        }

        /// <summary>
        ///  Public accessor
        /// </summary>
        public ADocumentTransactionItem DocumentTransactionItem
        {
            // Null for an item read by ReadRedo whose recovery document was not found.
            get { return m_oDocTransItem; }
        }
    }
}
