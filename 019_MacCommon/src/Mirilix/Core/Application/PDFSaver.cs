using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.PDF;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Runs the save, save as, save all, publish and extract commands. Every command first asks the
    /// registration handler; when it answers false nothing is written.
    /// </summary>
    public class PDFSaver : IPDFSaver
    {
        private const string PDF_EXTENSION = ".pdf";

        private readonly ISaveOpenUtilities m_oSaveOpenUtilities;
        private readonly HandlerRetBool m_oRegistrationHandler;
        private readonly Document.SaveTypeEnum m_eSaveMode;

        public PDFSaver(ISaveOpenUtilities pSaveOpenUtilities, HandlerRetBool pRegistrationHandler, Document.SaveTypeEnum pSaveMode)
        {
            m_oSaveOpenUtilities = pSaveOpenUtilities;
            m_oRegistrationHandler = pRegistrationHandler;
            m_eSaveMode = pSaveMode;
        }

        /// <summary>
        /// Saves the document to its own file. A new document, or one that only lives in the
        /// temporary folder, has no file of the user's yet and goes through Save As.
        /// </summary>
        public bool Save(Document pDocument)
        {
            if (pDocument == null || !IsRegistered())
                return false;

            return SaveDocument(pDocument);
        }

        /// <summary>
        /// Saves every document with unsaved changes; true when all of them were saved.
        /// </summary>
        public bool SaveAll(IEnumerable<Document> pDocuments)
        {
            if (!IsRegistered())
                return false;

            bool bAllSaved = true;
            foreach (Document oDocument in new List<Document>(pDocuments))
            {
                if (oDocument.IsDirty && !SaveDocument(oDocument))
                    bAllSaved = false;
            }
            return bAllSaved;
        }

        public bool SaveAs(Document pDocument, HandlerDocumentStringRetBool pAllowSave, HandlerStringBool pOnComplete, string pDialogTitle)
        {
            if (pDocument == null || !IsRegistered())
                return false;

            return SaveDocumentAs(pDocument, pAllowSave, pOnComplete, pDialogTitle);
        }

        public void SaveAllToFolder(List<Document> pDocuments, HandlerStringRetBool pFileExists, HandlerDocumentStringRetBool pAllowSave, Action<List<string>, bool> pOnComplete, string pDialogTitle)
        {
            var oSavedPaths = new List<string>();
            if (!IsRegistered())
            {
                pOnComplete?.Invoke(oSavedPaths, false);
                return;
            }

            SaveDialogResult oFolder = m_oSaveOpenUtilities.GetSaveFolderLocation(pDialogTitle);
            if (!oFolder.OK || string.IsNullOrEmpty(oFolder.FileName))
            {
                pOnComplete?.Invoke(oSavedPaths, false);
                return;
            }

            bool bAllSaved = true;
            foreach (Document oDocument in pDocuments)
            {
                string sPath = Path.Combine(oFolder.FileName, Path.GetFileName(oDocument.FileName));
                if (pFileExists != null && pFileExists(sPath) && pAllowSave != null && !pAllowSave(oDocument, sPath))
                {
                    bAllSaved = false;
                    continue;
                }

                if (oDocument.SaveAs(sPath, m_eSaveMode, -1))
                    oSavedPaths.Add(sPath);
                else
                    bAllSaved = false;
            }

            pOnComplete?.Invoke(oSavedPaths, bAllSaved);
        }

        /// <summary>
        /// Writes a copy of the document to a file the user picks; the open document keeps its own
        /// file. pBeforeSave runs with the chosen path first and can stop the publish.
        /// </summary>
        public bool PublishAs(Document pDocument, bool pCompressed, HandlerDocumentStringRetBool pBeforeSave = null)
        {
            if (pDocument == null || !IsRegistered())
                return false;

            SaveDialogResult oResult = m_oSaveOpenUtilities.GetSaveFileLocation(Path.GetFileName(pDocument.FileName), new List<string> { PDF_EXTENSION }, Path.GetDirectoryName(pDocument.FullFileName ?? string.Empty), null);
            if (!oResult.OK || string.IsNullOrEmpty(oResult.FileName))
                return false;

            if (pBeforeSave != null && !pBeforeSave(pDocument, oResult.FileName))
                return false;

            var eSaveType = pCompressed ? Document.SaveTypeEnum.OptimizeObjectStreams : Document.SaveTypeEnum.FULL;
            return pDocument.SaveAsTempFile(oResult.FileName, eSaveType);
        }

        private bool IsRegistered()
        {
            return m_oRegistrationHandler == null || m_oRegistrationHandler();
        }

        private bool SaveDocument(Document pDocument)
        {
            if (pDocument.IsNew || pDocument.IsTempLocation)
                return SaveDocumentAs(pDocument, null, null, null);

            return pDocument.Save(m_eSaveMode, -1);
        }

        private bool SaveDocumentAs(Document pDocument, HandlerDocumentStringRetBool pAllowSave, HandlerStringBool pOnComplete, string pDialogTitle)
        {
            SaveDialogResult oResult = m_oSaveOpenUtilities.GetSaveFileLocation(Path.GetFileName(pDocument.FileName), new List<string> { PDF_EXTENSION }, Path.GetDirectoryName(pDocument.FullFileName ?? string.Empty), pDialogTitle);
            if (!oResult.OK || string.IsNullOrEmpty(oResult.FileName))
            {
                pOnComplete?.Invoke(oResult.FileName, false);
                return false;
            }

            bool bSaved = false;
            if (pAllowSave == null || pAllowSave(pDocument, oResult.FileName))
                bSaved = pDocument.SaveAs(oResult.FileName, m_eSaveMode, -1);

            pOnComplete?.Invoke(oResult.FileName, bSaved);
            return bSaved;
        }
    }
}
