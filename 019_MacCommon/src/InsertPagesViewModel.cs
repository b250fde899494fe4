/*
 * Extends the combine-documents view model with where to insert into the active document: before
 * or after a relative page, which page, and whether to interleave. The page is stored as a
 * zero-based index; it is accepted either one-based or as a RelativeToOptions marker, and saved to
 * preferences one-based. Each setter raises a change notification that the dialog uses to refresh
 * its controls. CombineDocuments hands these settings to DocumentCombiner inside a batch
 * annotation session and reports the page change afterward.
 */
using Mirilix.Apple.Resources;
using Mirilix.Framework;
using Mirilix.PDF;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mac.Common.User;
using PlatformCommon;
using System.Collections.Generic;

namespace Mac.Common
{
    public class InsertPagesViewModel : CombineDocumentsViewModel
    {
        public enum InsertPageLocationOptions
        {
            Before,
            After
        }

        /// <summary>
        /// Negative values, so they never clash with the page numbers the setter receives, which
        /// start at 1.
        /// </summary>
        public enum RelativeToOptions
        {
            First = -1,
            Last = -2,
            Specific = -3
        }

        int _insertRelativeToPage;
        InsertPageLocationOptions _insertPagePlacement;
        bool _interleavePages;

        public InsertPagesViewModel(List<string> pFilesToInsert)
        {
            // Page count of the active document, set only here at construction.
            NumberOfPagesInDocument = AApplicationMac.Core.ActiveDocument.DocCatalog.Pages.Count;
            AddDocuments(pFilesToInsert);
            // Assigned directly, bypassing the setter's conversion and notification, so it holds
            // index 1 until preferences are read.
            _insertRelativeToPage = 1;
        }

        public InsertPageLocationOptions InsertPagePlacement
        {
            get => _insertPagePlacement;
            set
            {
                _insertPagePlacement = value;
                NotifyPropertyChanged(nameof(InsertPagePlacement));
            }
        }

        public bool InterleavePages
        {
            get => _interleavePages;
            set
            {
                _interleavePages = value;
                NotifyPropertyChanged(nameof(InterleavePages));
            }
        }

        public int NumberOfPagesInDocument { get; private set; }

        public int InsertRelativeToPage
        {
            get => _insertRelativeToPage;
            // Converts incoming values to a zero-based index. With 10 pages, First gives 0, Last
            // gives 9, page 4 gives 3, and 0 or an unlisted negative gives 0. Values above the
            // page count are stored as given, minus one.
            set
            {
                switch (value)
                {
                    case (int)RelativeToOptions.First:
                        _insertRelativeToPage = 0;
                        break;
                    case (int)RelativeToOptions.Last:
                        _insertRelativeToPage = NumberOfPagesInDocument - 1;
                        break;
                    default:
                        _insertRelativeToPage = value > 0 ? value - 1 : 0;
                        break;
                }
                // Raised under the literal 'InsertRelativeTo', which the dialog's handler matches.
                NotifyPropertyChanged("InsertRelativeTo");
            }
        }

        public int InsertPagePlacementDefault => APreferences.Keg.DocInsertPagesPlacement_Default;
        
        private void AddDocuments(List<string> pFilesToAdd)
        {
            foreach (var file in pFilesToAdd)
            {
                AddDocument(file);
            }
        }

        /// <summary>
        /// After the base adds the open files, the active document is taken out again, since it is
        /// the insert target.
        /// </summary>
        public override void AddOpenFiles(ref List<string> pSecuredDocsList)
        {
            base.AddOpenFiles(ref pSecuredDocsList);
            DocumentList.Remove(AApplicationMac.Core.ActiveDocument);
        }

        /// <summary>
        /// True when at least one open document is neither the active target nor already in the
        /// list.
        /// </summary>
        public override bool HasOpenFiles()
        {
            var activeDocument = AApplicationMac.Core.ActiveDocument;
            foreach (var document in Redline.Core.Documents)
            {
                if (document != activeDocument && !DocumentListContainsDocument(document))
                {
                    return true;
                }
            }
            return false;
        }

        public override void ReadPreferences()
        {
            base.ReadPreferences();

            // Saved one-based, the page goes back through the setter, which makes it zero-based.
            InsertPagePlacement = (InsertPageLocationOptions)APreferences.Keg.DocInsertPagesPlacement;
            InsertRelativeToPage = APreferences.Keg.DocInsertPagesInsertRelativeTo;
        }

        public override void WritePreferences()
        {
            base.WritePreferences();

            APreferences.Keg.DocInsertPagesPlacement = (int)InsertPagePlacement;
            APreferences.Keg.DocInsertPagesInsertRelativeTo = InsertRelativeToPage + 1;
        }

        public override void CombineDocuments()
        {
            // With nothing to insert, the method returns before any batch session starts.
            if (DocumentList == null || DocumentList.Count == 0)
                return;

            var targetDoc = AApplicationMac.Core.ActiveDocument;
            // Computed once and used both by the combiner and for the page-change report.
            var startPage = GetStartPage();

            var docCombine = new DocumentCombiner(
                                    IncludeBookmarks,
                                    IncludeFileAttachments,
                                    MergeDocumentProperties,
                                    MergeLayers,
                                    UseFileNameInPageLabel,
                                    InterleavePages,
                                    startPage);
            // Errors are logged and not rethrown. The finally block always closes the batch
            // session and reports the page change, even after a failure.
            try
            {
                Redline.Core.BatchAnnotationManager.Begin(targetDoc, Resources.StrFeatureInsertPages, true,
                                                            Mirilix.Framework.Support.Annotations.BatchAnnotationManager.
                                                            BatchRebuildType.AnnotationRebuild);

                docCombine.CombineDocuments(targetDoc, DocumentList, PageRangeMap, Redline.Core.AnnotationManager);
            }
            catch (System.Exception ex)
            {
                SelleTro.Logging.LoggerUtilities.Logger.LogErr(ex);
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(targetDoc);
                AApplicationMac.Core.PagesChanged(AApplicationMac.Core.ActiveDocumentContext, startPage, false);
            }
        }

        /// <summary>
        /// Moves the zero-based relative page on by one for After: After on page 2 gives 3, Before
        /// on page 2 stays 2.
        /// </summary>
        private int GetStartPage()
        {
            var startPage = InsertRelativeToPage;
            switch (InsertPagePlacement)
            {
                case InsertPageLocationOptions.After:
                    // Keeps the start no greater than the page count, one past the last index:
                    // After the last page of 10 (index 9) gives 10.
                    if (startPage < NumberOfPagesInDocument)
                        startPage++;
                    break;
            }
            return startPage;
        }
    }
}
