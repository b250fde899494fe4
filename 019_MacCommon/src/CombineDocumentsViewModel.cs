using System.Collections.Generic;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework;
using Mirilix.PDF;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// The documents to combine, in order, the pages chosen from each (PageRangeMap; a document
    /// without an entry gives all its pages, 0-based) and the merge options, which are read from
    /// and written back to the preferences. Documents this view model opened itself are closed
    /// again by Cleanup; documents that were already open stay open.
    /// </summary>
    public class CombineDocumentsViewModel : BaseViewModel
    {
        #region Members
        private readonly List<Document> m_oOpenedDocuments = new List<Document>();
        // The documents this view model opens are read in a collection of its own, which the program does not show.
        private readonly Documents m_oBackground = new Documents(Redline.Core.Documents.GlobalPDFRes);
        #endregion

        public CombineDocumentsViewModel()
        {
            m_oBackground.OnPromptPassword += Application.AApplicationMac.Core.HandleOnPromptPassword;
            DocumentList = new List<Document>();
            PageRangeMap = new Dictionary<Document, List<int>>();
        }

        #region Properties
        public List<Document> DocumentList { get; private set; }

        public Dictionary<Document, List<int>> PageRangeMap { get; private set; }

        public bool IncludeBookmarks { get; set; }
        public bool IncludeFileAttachments { get; set; }
        public bool MergeDocumentProperties { get; set; }
        public bool MergeLayers { get; set; }
        public bool UseFileNameInPageLabel { get; set; }

        public bool IncludeBookmarksDefault => APreferences.Keg.CombineDocumentsIncludeBookmarks_Default;
        public bool IncludeFileAttachmentsDefault => APreferences.Keg.CombineDocumentsIncludeFileAttachments_Default;
        public bool MergeDocumentPropertiesDefault => APreferences.Keg.CombineDocumentsMergeDocumentProperties_Default;
        #endregion

        #region Documents
        /// <summary>
        /// Adds the document at pPath, opening it (read only, in the background) when it is not
        /// open yet. Returns false when the document cannot be opened or its security does not
        /// allow its pages to be assembled into another document.
        /// </summary>
        public bool AddDocument(string pPath)
        {
            Document doc = Redline.Core.Documents[pPath] ?? m_oBackground[pPath];
            bool opened = false;
            if (doc == null)
            {
                Documents.DocumentOpenResultEnu result;
                doc = m_oBackground.Open(pPath, true, out result, false);
                if (doc == null || result != Documents.DocumentOpenResultEnu.docOpenOK)
                    return false;
                opened = true;
            }
            if (!CanAssemble(doc))
            {
                if (opened)
                    m_oBackground.Close(doc, false);
                return false;
            }
            if (opened)
                m_oOpenedDocuments.Add(doc);
            if (!DocumentListContainsDocument(doc))
                DocumentList.Add(doc);
            NotifyPropertyChanged("OpenFiles");
            return true;
        }

        public void RemoveDocument(int pIndex)
        {
            Document doc = DocumentList[pIndex];
            DocumentList.RemoveAt(pIndex);
            PageRangeMap.Remove(doc);
            NotifyPropertyChanged("OpenFiles");
        }

        /// <summary>
        /// Adds every open document not in the list yet; the files of those whose security
        /// refuses it go into pSecuredDocsList.
        /// </summary>
        public virtual void AddOpenFiles(ref List<string> pSecuredDocsList)
        {
            foreach (Document doc in Redline.Core.Documents)
            {
                if (DocumentListContainsDocument(doc))
                    continue;
                if (CanAssemble(doc))
                    DocumentList.Add(doc);
                else
                    pSecuredDocsList.Add(doc.FullFileName);
            }
            NotifyPropertyChanged("OpenFiles");
        }

        /// <summary>
        /// True while some open document is not in the list.
        /// </summary>
        public virtual bool HasOpenFiles()
        {
            foreach (Document doc in Redline.Core.Documents)
            {
                if (!DocumentListContainsDocument(doc))
                    return true;
            }
            return false;
        }

        public bool DocumentListContainsDocument(Document pDocument)
        {
            return DocumentList.Contains(pDocument);
        }

        /// <summary>
        /// Closes the documents this view model opened, without saving.
        /// </summary>
        public void Cleanup()
        {
            foreach (Document doc in m_oOpenedDocuments)
                m_oBackground.Close(doc, false);
            m_oOpenedDocuments.Clear();
        }
        #endregion

        #region Preferences
        public virtual void ReadPreferences()
        {
            IncludeBookmarks = APreferences.Keg.CombineDocumentsIncludeBookmarks;
            IncludeFileAttachments = APreferences.Keg.CombineDocumentsIncludeFileAttachments;
            MergeDocumentProperties = APreferences.Keg.CombineDocumentsMergeDocumentProperties;
            MergeLayers = APreferences.Keg.CombineDocumentsMergeLayers;
            UseFileNameInPageLabel = APreferences.Keg.CombineDocumentsUseFileNameInPageLabel;
        }

        public virtual void WritePreferences()
        {
            APreferences.Keg.CombineDocumentsIncludeBookmarks = IncludeBookmarks;
            APreferences.Keg.CombineDocumentsIncludeFileAttachments = IncludeFileAttachments;
            APreferences.Keg.CombineDocumentsMergeDocumentProperties = MergeDocumentProperties;
            APreferences.Keg.CombineDocumentsMergeLayers = MergeLayers;
            APreferences.Keg.CombineDocumentsUseFileNameInPageLabel = UseFileNameInPageLabel;
        }
        #endregion

        /// <summary>
        /// Combines the listed documents, in list order, into a new document, which becomes the
        /// active one.
        /// </summary>
        public virtual void CombineDocuments()
        {
            if (DocumentList.Count == 0)
                return;
            Document newDoc = Redline.Core.Documents.CreateNewDocument(Resources.StrCombineDocuments + ".pdf", true);
            var combiner = new DocumentCombiner(IncludeBookmarks, IncludeFileAttachments, MergeDocumentProperties, MergeLayers, UseFileNameInPageLabel);
            combiner.CombineDocuments(newDoc, DocumentList, PageRangeMap, Redline.Core.AnnotationManager);
            // The new document is shown once its first document's pages are in; the pages the
            // others add are told of here, as Insert Pages tells of the pages it adds.
            AApplicationBase.Core.PagesChanged(AApplicationBase.Core.ActiveDocumentContext, 0, false);
        }

        private static bool CanAssemble(Document pDocument)
        {
            return pDocument.DocSecurityFlags == null || pDocument.DocSecurityFlags.CanAssembleDocument;
        }
    }
}
