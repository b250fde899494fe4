using System;
using System.Collections.Generic;
using Mirilix.Framework.Support.Annotations;
using Mirilix.PDF;
using Mirilix.PDF.Columns;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
    /// <summary>
    /// Class used for combining PDF documents
    /// </summary>
    public class DocumentCombiner
    {
        #region Public Properties
        /// <summary>
        /// Indicates whether to include bookmarks in the combined document
        /// </summary>
        public bool IncludeBookmarks { get; set; }

        /// <summary>
        /// Indicates whether to include file attachments in the combined document
        /// </summary>
        public bool IncludeFileAttachments { get; set; }

        /// <summary>
        /// Indicates whether to include document properties in the combined document
        /// </summary>
        public bool MergeDocumentProperties { get; set; }

        /// <summary>
        /// Indicates whether to include layers in the combined document
        /// </summary>
        public bool MergeLayers { get; set; }

        /// <summary>
        /// Indicates whether to use file names in the page labels of the combined document
        /// </summary>
        public bool UseFileNameInPageLabel { get; set; }

        /// <summary>
        /// Indicates whether the addition of pages should be interleaved rather than sequential
        /// </summary>
        public bool InterleavePages { get; set; }

        /// <summary>
        /// The page number to start adding pages on
        /// </summary>
        public int StartPage { get; set; }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="pIncludeBookmarks">Indicates whether to include bookmarks in the combined document</param>
        /// <param name="pIncludeAttachments">Indicates whether to include file attachments in the combined document</param>
        /// <param name="pMergeProperties">Indicates whether to include document properties in the combined document</param>
        /// <param name="pMergeLayers">Indicates whether to include layers in the combined document</param>
        /// <param name="pFilenameInPageLabels">Indicates whether to use file names in the page labels of the combined document</param>
        /// <param name="pInterleavePages">Indicates whether the addition of pages should be interleaved rather than sequential</param>
        /// <param name="pStartPage">The page number to start adding pages on</param>
        public DocumentCombiner(bool pIncludeBookmarks, bool pIncludeAttachments, bool pMergeProperties, bool pMergeLayers, bool pFilenameInPageLabels, bool pInterleavePages = false, int pStartPage = 0)
        {
            IncludeBookmarks = pIncludeBookmarks;
            IncludeFileAttachments = pIncludeAttachments;
            MergeDocumentProperties = pMergeProperties;
            MergeLayers = pMergeLayers;
            UseFileNameInPageLabel = pFilenameInPageLabels;
            InterleavePages = pInterleavePages;
            StartPage = pStartPage;
        }

        /// <summary>
        /// Combines a list of documents 
        /// </summary>
        /// <param name="pNewDoc">The Document that will be added to</param>
        /// <param name="pDocs">A list of documents to combine</param>
        /// <param name="pPageRangeMap">A page range map - no pages in this dictionary will be added to the destination document</param>
        /// <param name="pAnnMan">The annotation manager to use when merging</param>
        public void CombineDocuments(Document pNewDoc, List<Document> pDocs, Dictionary<Document, List<int>> pPageRangeMap, AnnotationManager pAnnMan)
        {
            if (pDocs.Count > 0)
            {
                List<InsertFileData> insertFileDataList = new List<InsertFileData>();

                foreach (Document doc in pDocs)
                {
                    PageRangeEnum pageRangeSelection = PageRangeEnum.Custom;

                    List<int> pageRange;

                    // A document missing from the map gets every page, by zero-based index, and is
                    // marked AllPages. Example: 3 pages gives 0, 1, 2.
                    if (!pPageRangeMap.TryGetValue(doc, out pageRange))
                    {
                        pageRange = new List<int>();

                        for (var i = 0; i < doc.DocCatalog.Pages.Count; i++)
                        {
                            pageRange.Add(i);
                        }

                        pageRangeSelection = PageRangeEnum.AllPages;
                    }

                    var insertFileData = new InsertFileData(doc, pageRangeSelection, pageRange);

                    insertFileDataList.Add(insertFileData);
                }

                ApplyInsertPages(pNewDoc,
                                 StartPage,
                                 insertFileDataList,
                                 IncludeBookmarks,
                                 IncludeFileAttachments,
                                 MergeDocumentProperties,
                                 MergeLayers,
                                 InterleavePages,
                                 UseFileNameInPageLabel,
                                 1 /*Insert Page Progress Bar*/,
                                 pAnnMan
                                );
            }
        }

        /// <summary>
        /// Inserts the listed documents' pages into pDoc at pLocation, each in its own transaction.
        /// It returns false only when the arguments are rejected; an exception is reported and
        /// still returns true.
        /// </summary>
        public static bool ApplyInsertPages(Mirilix.PDF.Document pDoc,
                                            int pLocation,
                                            List<InsertFileData> pInsertFileDataList,
                                            bool pIncludeBookmarks,
                                            bool pIncludeFileAttach,
                                            bool pMergeDocProp,
                                            bool pMergeLayers,
                                            bool pInterleavePages,
                                            bool pUseFileNameAsPageLabel,
                                            int pProgressID,
                                            AnnotationManager _annotationManager)
        {
            bool transactionStarted = false;

            UpdateHyperlinkPageMap hyperlinkPageMap = new UpdateHyperlinkPageMap();

            Dictionary<Page, int> pageToIndexMap = new Dictionary<Page, int>();

            // This loop runs before the null check inside the try, so a null pDoc throws here.
            foreach (var page in pDoc.DocCatalog.Pages)
            {
                pageToIndexMap.Add(page, page.Index);
                hyperlinkPageMap.AddPageMapEntry(page, page);
            }

            try
            {
                // pLocation may equal the page count, which appends at the end.
                if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pInsertFileDataList == null)
                {
                    return false;
                }

                // Column data is copied only when the target starts with no pages. It is kept only
                // if every source that has columns matches the first; one mismatch clears it for
                // good.
                bool applyDocumentMetadata = pDoc.DocCatalog.Pages.Count == 0;

                BSIColumns columns = null;
                bool haveColumnData = false;

                int interleaveStart = pLocation;
                int locationOffset = pLocation;
                UpdateHyperlinkPageMap updateHyperlinkPageMap = default(UpdateHyperlinkPageMap);
                for (int i = 0; i < pInsertFileDataList.Count; i++)
                {
                    InsertFileData insertFileData = pInsertFileDataList[i];

                    if (applyDocumentMetadata)
                    {
                        if (!haveColumnData)
                        {
                            columns = insertFileData.Document.DocCatalog.BSIColumns;
                            if (columns != null)
                            {
                                haveColumnData = true;
                            }
                        }
                        else if (columns != null)
                        {
                            var otherDocColumns = insertFileData.Document.DocCatalog.BSIColumns;
                            if (otherDocColumns != null)
                            {
                                if (!columns.CompareData(otherDocColumns))
                                {
                                    columns = null;
                                }
                            }
                        }
                    }

                    // A transaction per document lets a failure cancel just the current insert;
                    // documents inserted earlier stay.
                    pDoc.TransactionStart("*");

                    transactionStarted = true;
                    var pages = insertFileData.Pages;

                    if (pInterleavePages)
                    {
                        var firstPage = true;
                        locationOffset = interleaveStart + i;

                        foreach (var page in pages)
                        {
                            pDoc.DocCatalog.Pages.Insert(locationOffset,
                                                         insertFileData.Document,
                                                         new List<int> { page },
                                                         pIncludeBookmarks && firstPage,
                                                         pIncludeFileAttach && firstPage,
                                                         pMergeDocProp && firstPage,
                                                         pMergeLayers,
                                                         pUseFileNameAsPageLabel,
                                                         pProgressID,
                                                         ref updateHyperlinkPageMap,
                                                         true
                                                        );

                            hyperlinkPageMap.AddPageMapEntryRange(updateHyperlinkPageMap);
                            
                            // Moves past the page just added, the earlier documents' pages and
                            // the next page already in the target, so the documents take turns
                            // before each target page. Example: inserting X,Y then P,Q at 0 into
                            // A,B gives X,P,A,Y,Q,B.
                            locationOffset += 2 + i;
                            firstPage = false;
                        }
                    }
                    else
                    {
                        pDoc.DocCatalog.Pages.Insert(pLocation,
                                                     insertFileData.Document,
                                                     pages,
                                                     pIncludeBookmarks,
                                                     pIncludeFileAttach,
                                                     pMergeDocProp,
                                                     pMergeLayers,
                                                     pUseFileNameAsPageLabel,
                                                     pProgressID,
                                                     ref updateHyperlinkPageMap,
                                                     true
                                                    );

                        hyperlinkPageMap.AddPageMapEntryRange(updateHyperlinkPageMap);
                    }

                    pDoc.TransactionEnd();
                    
                    // Attachments are reloaded only when no outer transaction is still open.
                    if (!pDoc.InTransaction && _annotationManager != null)
                    {
                        _annotationManager.ReloadFileAttachments(pDoc);
                    }
                    
                    transactionStarted = false;

                    // This advances the location for the sequential insert. The interleave path
                    // uses locationOffset and ignores it; there each document starts one page
                    // after the previous document's first page.
                    pLocation += pages.Count;
                }

                // Columns are applied last, after all pages are in, in a separate transaction.
                if (columns != null)
                {
                    pDoc.TransactionStart("*");
                    var newColumns = pDoc.DocCatalog.CreateBSIColumns();
                    newColumns.LoadFromExisting(columns);
                    pDoc.TransactionEnd();
                }
            }
            catch (Exception e)
            {
                if (transactionStarted)
                {
                    pDoc.TransactionCancel(true);
                }

                PDFUtil.Report.Err(e);
            }

            return true;
        }
        #endregion
    }
}
