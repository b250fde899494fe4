/*
 * Drives a dialog that builds a PDF summary of markups that carry attachments. The constructor
 * loads settings from APreferences.Keg and wires CreateSummaryCommand to CreateSummary.
 * CreateSummary gathers items with BuildCaptureMediaItemList, configures a
 * PDFCaptureMediaSummarizer with page size, margins, padding and title, and runs it on a worker
 * task inside a batch annotation session on a new document. On success the report is finished, the
 * document is shown and the settings are saved; otherwise the batch is cancelled and the document
 * closed.
 */
namespace PlatformCommon
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Mirilix.Core.Application;
    using Mirilix.Core.Application.ViewModel;
    using Mirilix.Core.Framework;
    using Mirilix.Core.Framework.ViewModels;
    using static Mirilix.Framework.Redline;
    using Mirilix.Framework.Support.Annotations;
    using Mirilix.Framework.Views;
    using Mirilix.PDF;
    using Mirilix.PDF.Annotations;
    using Mirilix.PDF.Capture;
    using Mirilix.PDF.Util;
    using Mirilix.PDF.Util.Report;

    /// <summary>
    /// View model backing a "Create Markup Summary" dialog for PDF captures
    /// </summary>
    public class CaptureSummaryViewModel : BaseViewModel
    {
        public const float MIN_PADDING = 10f;
        public const float MAX_PADDING = 90f;
        /// <summary>
        /// Margins from the margins view model are multiplied by this, so 0.5 becomes 36 points and
        /// 1.25 becomes 90.
        /// </summary>
        public const float MARGIN_MULTIPLIER = 72f; // inches to points

        private bool _attachMediaAsLinkedFiles;
        private bool _excludeFilteredMarkups;
        private string _title;
        private double _padding;
        private SummarySupport.PageSizeEnum _pageSize;
        private SummarySupport.OrientationEnum _orientation;
        private IDocumentContext _documentContext;
        private Document _document;
        private ProgressDialogViewModel _progressViewModel;
        private SummaryMarginsViewModel _marginsViewModel;

        /// <summary>
        /// Initer
        /// </summary>
        public CaptureSummaryViewModel(IDocumentContext pDocumentContext, SummaryMarginsViewModel pMarginsViewModel, ProgressDialogViewModel pProgressViewModel)
        {
            _documentContext = pDocumentContext;
            _document = pDocumentContext.Document;
            _marginsViewModel = pMarginsViewModel;
            _progressViewModel = pProgressViewModel;

            // ReadPreferences reads _document.FileName, so _document must already be assigned
            // here.
            ReadPreferences();

            // The command's parameter is passed to CreateSummary, which does not use it.
            CreateSummaryCommand = new AsyncCommand(x => CreateSummary(x), this);
        }

        /// <summary>
        /// Determines if associated media files should get attached as linked files (vs embedded)
        /// </summary>
        public bool AttachMediaAsLinkedFiles
        {
            get { return _attachMediaAsLinkedFiles; }
            set { _attachMediaAsLinkedFiles = value; }
        }

        /// <summary>
        /// Determines if markups that are currently filtered by markup lists should be excluded from capture summaries
        /// </summary>
        public bool ExcludeFilteredMarkups
        {
            get { return _excludeFilteredMarkups; }
            set { _excludeFilteredMarkups = value; }
        }

        /// <summary>
        /// Holds new document's title
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Holds the content padding
        /// </summary>
        public double Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                _padding = value;
            }
        }

        /// <summary>
        /// Holds which page size the report will be
        /// </summary>
        public SummarySupport.PageSizeEnum PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        /// <summary>
        /// Holds landscape or portrait setting
        /// </summary>
        public SummarySupport.OrientationEnum Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }

        /// <summary>
        /// ProgressDialog view model
        /// </summary>
        public ProgressDialogViewModel ProgressViewModel
        {
            get { return _progressViewModel; }
        }

        /// <summary>
        /// Gets the margins view model
        /// </summary>
        public SummaryMarginsViewModel MarginsViewModel
        {
            get { return _marginsViewModel; }
        }

        /// <summary>
        /// Command to create summary
        /// </summary>
        public IAsyncCommand CreateSummaryCommand { get; private set; }

        /// <summary>
        /// Reads preferences and sets the values
        /// </summary>
        public void ReadPreferences()
        {
            _attachMediaAsLinkedFiles = APreferences.Keg.MarkupSummaryAttachMediaAsLinked;
            // Page size and orientation are stored as ints and cast straight to the enums; a
            // stored 4 gives A4, and an orientation of 1 gives Landscape.
            _pageSize = (SummarySupport.PageSizeEnum)APreferences.Keg.MarkupSummaryPageSize;
            _padding = APreferences.Keg.MarkupSummaryContentPadding;
            _orientation = (SummarySupport.OrientationEnum)APreferences.Keg.MarkupSummaryOrientation;
            // The title is not read from preferences. It is rebuilt each time by formatting the
            // default title with the source file's name stripped of its folder.
            _title = string.Format(APreferences.DEFAULT_CAPTURE_SUMMARY_TITLE, System.IO.Path.GetFileName(_document.FileName));
            _excludeFilteredMarkups = APreferences.Keg.MarkupSummaryExcludeFilteredMarkups;
        }

        /// <summary>
        /// Save the user's new settings to their preferences
        /// </summary>
        public void WritePreferences()
        {
            APreferences.Keg.MarkupSummaryAttachMediaAsLinked = _attachMediaAsLinkedFiles;
            APreferences.Keg.MarkupSummaryPageSize = (int)_pageSize;
            APreferences.Keg.MarkupSummaryContentPadding = (float)_padding;
            APreferences.Keg.MarkupSummaryOrientation = (int)_orientation;
            APreferences.Keg.MarkupSummaryExcludeFilteredMarkups = _excludeFilteredMarkups;
        }

        /// <summary>
        /// Creates a summary document
        /// </summary>
        private async Task CreateSummary(object pObject)
        {
            // With no source document, nothing is created and the command completes at once.
            if (_document != null)
            {
                SummarySupport.SummaryTracker tracker = new SummarySupport.SummaryTracker(ProgressViewModel);

                // The name is the source name without its extension plus _Summary.pdf, so plan.pdf
                // gives plan_Summary.pdf.
                string destFile = System.IO.Path.GetFileNameWithoutExtension(_document.FileName) + "_Summary.pdf";
                Document destDoc = Mirilix.Framework.Redline.Core.Documents.CreateNewDocument(destFile, true);

                // The worker's finally block closes this batch session, with End on success or
                // Cancel on failure.
                Mirilix.Framework.Redline.Core.BatchAnnotationManager.Begin(destDoc, "*",
                                            pSilent: true,
                                            pBuildType: BatchAnnotationManager.BatchRebuildType.DocumentRebuild);

                ReportBuilder reportBuilder = new ReportBuilder(destDoc);

                // Items are gathered here, before the worker starts, so any filter clearing and
                // restoring is finished before processing begins.
                List<PDFCaptureMediaSummarizer.CaptureMediaItem> captureMediaItems = BuildCaptureMediaItemList();

                PDFCaptureMediaSummarizer summarizer = new PDFCaptureMediaSummarizer(tracker, destDoc, reportBuilder, captureMediaItems);

                // Determine page width and height
                float width;
                float height;
                // The page size is passed as its enum integer together with a landscape flag;
                // width and height come back through out parameters.
                APreferences.Keg.GetReportPageDimensions((int)PageSize, Orientation == SummarySupport.OrientationEnum.Landscape, out width, out height);

                summarizer.Height = height;
                summarizer.Width = width;
                summarizer.AttachMediaAsLinked = _attachMediaAsLinkedFiles;
                summarizer.ContentPadding = (float)_padding;
                // Each margin is converted from inches to points, so a Left value of 1.0 gives 72.
                summarizer.MarginBottom = _marginsViewModel.Bottom * MARGIN_MULTIPLIER;
                summarizer.MarginLeft = _marginsViewModel.Left * MARGIN_MULTIPLIER;
                summarizer.MarginRight = _marginsViewModel.Right * MARGIN_MULTIPLIER;
                summarizer.MarginTop = _marginsViewModel.Top * MARGIN_MULTIPLIER;
                summarizer.Title = _title;

                // Process runs on a thread-pool task. An exception is swallowed and handled the
                // same way as a false result, such as a cancel.
                Task t = Task.Run(() =>
                {
                    bool success = false;

                    try
                    {
                        success = summarizer.Process();
                    }
                    catch (System.Exception)
                    {
                        success = false;
                    }
                    finally
                    {
                        // Only a successful run ends the report and the batch, shows the new
                        // document and saves these settings; a failure discards the new document
                        // without saving.
                        if (success)
                        {
                            reportBuilder.EndReport();
                            Mirilix.Framework.Redline.Core.BatchAnnotationManager.End(destDoc);
                            Mirilix.Framework.Redline.Core.Documents.ActivateNewDocument(destDoc);
                            WritePreferences();
                        }
                        else // cancel, or exception thrown
                        {
                            Mirilix.Framework.Redline.Core.BatchAnnotationManager.Cancel(destDoc);
                            Mirilix.Framework.Redline.Core.Documents.Close(destDoc, false);
                        }

                        // Finished is set in every outcome, so the progress dialog learns the run
                        // is over even after a failure.
                        ProgressViewModel.Finished = true;
                    }
                });

                await t;
            }
        }

        /// <summary>
        /// Builds a list of markups
        /// </summary>
        public List<PDFCaptureMediaSummarizer.CaptureMediaItem> BuildCaptureMediaItemList()
        {
            MarkupList mups = AApplicationBase.Core.MarkupList;

            // A clone of the current filter info is taken before any change and is reapplied at
            // the end.
            MarkupFilterInfo initialFilterInfo = mups.GetMarkupFilterInfo(_documentContext).Clone() as MarkupFilterInfo;
            // Filters are cleared only when filtered markups should be included and at least one
            // column is filtered. With ExcludeFilteredMarkups false and two filtered columns the
            // filters are cleared; with no filtered column nothing changes.
            bool clearFilters = (_excludeFilteredMarkups == false && initialFilterInfo.ColumnsFiltered.Count > 0);

            if (clearFilters)
            {
                mups.ClearFilters();
            }

            // The nodes are read after the filters may have been cleared. Each top-level node is a
            // group whose children are markup nodes.
            List<ISectionNode> groupedTypeMarkups = mups.MarkupNodes.GetNodes();
            List<PDFCaptureMediaSummarizer.CaptureMediaItem> list = new List<PDFCaptureMediaSummarizer.CaptureMediaItem>();

            MarkupFilterInfo currentFilterInfo = mups.GetMarkupFilterInfo(_documentContext);

            foreach (var groupMarkups in groupedTypeMarkups)
            {
                foreach (var annotationNode in groupMarkups.Children)
                {
                    // A direct cast throws for a child that is not an IAnnotationNode, so the null
                    // check below only catches null children.
                    IAnnotationNode node = (IAnnotationNode)annotationNode;

                    if (node != null)
                    {
                        // A markup is kept when filtered markups are included or when it is not
                        // itself filtered, and only if it has at least one attachment.
                        bool toAdd = !_excludeFilteredMarkups || !node.Annotation.Filtered;
                        bool containsFiles = node.Annotation.Attachments.Count > 0;
                     
                        if (toAdd && containsFiles)
                        {
                            list.Add(new PDFCaptureMediaSummarizer.CaptureMediaItem(node.Annotation, null, null, -1));
                        }
                    }
                }
            }

            // Filters are reapplied from the saved clone only when they were cleared above.
            if (clearFilters)
            {
                // restore filters
                mups.ApplyFilters(_documentContext, initialFilterInfo);
            }
            return list;
        }
    }
}
