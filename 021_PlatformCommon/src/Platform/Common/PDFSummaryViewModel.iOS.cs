/*
 * Holds per-row display data for a markup summary, and a view model that gathers summary options,
 * persists them through the Keg preferences and runs summary generation. The constructor loads
 * saved options, hooks progress cancellation and turns off append and hyperlinks when the document
 * cannot take appended pages. Page range changes feed PagesToSummarize, and choosing a style
 * resets the orientation. CreateSummary picks a table or flow summarizer, copies every option and
 * the computed page size into it, runs it on a background thread, and saves the options back only
 * when the run was not cancelled.
 */
using System;
using System.Collections.Generic;
using Mirilix.PDF;
using ValviDor.ViewModel.Core;
using System.ComponentModel;
using static Mirilix.PDF.APreferences;
using Mirilix.Core.Framework;
using System.Reactive.Subjects;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Markup.Behavior;
using ValviDor.Model.Core;
using ValviDor.Model.PDF.Core;
using Mirilix.Studio.Client.SDK;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModel;
using Mirilix.PDF.Annotations;
using System.IO;
using Mirilix.Core.Utilities;
using SelleTro;
using Mirilix.PDF.Utilities;
using Mirilix.Core.Application;
using Platform.Common;

namespace Platform.Common
{
	#region Row Info
	/// <summary>
	/// Read-only row description: all values are fixed by the constructor, so the field initial
	/// values are always replaced.
	/// </summary>
	public class SummaryRowInfo
	{
		private BBColor m_oColor;
		private bool m_bIsGroupHeader = false;
		private int m_iLevel = -1;
		private float m_fAnnotAspectRatio = -1;
		private AnnotationMarkup m_oAnnMarkup = null;

		/// <summary>
		/// Sentinel color: a row built with this color reports DrawColorBox as false, so no row can
		/// show a box in this color.
		/// </summary>
		public static BBColor ColorDontDraw => BBColor.BurlyWood;

		public SummaryRowInfo(BBColor pColor, int pLevel, float pAnnotAspectRatio, AnnotationMarkup pAnnotationMarkup, bool pIsGroupHeader)
		{
			m_oColor = pColor;
			m_iLevel = pLevel;
			m_fAnnotAspectRatio = pAnnotAspectRatio;
			m_oAnnMarkup = pAnnotationMarkup;
			m_bIsGroupHeader = pIsGroupHeader;
		}
		public BBColor Color => this.m_oColor;
		public bool DrawColorBox => this.m_oColor != ColorDontDraw;
		public bool IsGroupHeader => this.m_bIsGroupHeader;
		public int Level => this.m_iLevel;
		public float AnnotAspectRatio => this.m_fAnnotAspectRatio;
		public AnnotationMarkup AnnotationMarkup => this.m_oAnnMarkup;
	}
	#endregion
}

namespace PlatformCommon
{

    /// <summary>
    /// Options and run state for one summary of the document passed to the constructor.
    /// </summary>
    public class PDFSummaryViewModel : BaseViewModel
	{
		public enum StyleEnum { Flow, Table };
		public enum PreviewEnum { Small, Medium, Large };

		private int _currentPageCount;
		private int _currentPageIndex;
		private List<int> _pagesToSummarize;
		private bool _excludeFilteredMarkups;
		private bool _excludeHiddenColumns;
		private bool _includeTotals;
		private bool _includePageContent;
		private bool _appendToCurrentPDF;
		private bool _useCurrentColumnWidths;
		private bool _createHyperlinks;
		private string _title;
		private StyleEnum _style;
		private PreviewEnum _preview;
		private SummarySupport.PageSizeEnum _pageSize;
		private SummarySupport.OrientationEnum _orientation;
		private PageRangeViewModel _pageRangeViewModel;
		private SummaryMarginsViewModel _marginsViewModel;
		private double _contentPadding;
		private float _progress;
		private ProgressDialogViewModel _progressViewModel;
		private bool _finished;
        private SummarySupport.SummaryTracker _summaryTracker;
        private PDFSummarizer _summarizer;
        private Document _document;

		public PDFSummaryViewModel(Document pDocument)
		{
			ProgressViewModel = new ProgressDialogViewModel();
            ProgressViewModel.Message = "Generating Summmary";
            // Routes the dialog's UserCancelled changes to the active tracker through
            // ProgressChanged.
            ProgressViewModel.PropertyChanged += ProgressChanged;
			_marginsViewModel = new SummaryMarginsViewModel();
			CreateSummaryCommand = new RelayCommand(Execute, this);
			// Runs before _document is set; the AppendToCurrentPDF setter it triggers builds the
			// title from the active document context, not from _document.
			ReadPreferences();
			Finished = false;
            _document = pDocument;

			// Must follow the _document assignment because CanAppendToPDF reads it; a null
			// document also lands here and overrides the saved append and hyperlink choices.
			if (!CanAppendToPDF)
			{
				AppendToCurrentPDF = false;
                CreateHyperlinks = false;
			}
		}

		public RelayCommand CreateSummaryCommand { get; private set; }

		public PageRangeViewModel PageRangeViewModel
		{
			get => _pageRangeViewModel;
            // Each assigned instance gets hooked so its PageIndexList changes reach
            // PagesToSummarize; assigning null throws in newVm.
            set { _pageRangeViewModel = value; newVm(); NotifyPropertyChanged(nameof(PageRangeViewModel)); }
		}

        private void newVm()
        {
            _pageRangeViewModel.PropertyChanged += PageRangePropertyChanged;
        }


        public SummaryMarginsViewModel MarginsViewModel
		{
			get => _marginsViewModel;
			set { _marginsViewModel = value; NotifyPropertyChanged(nameof(MarginsViewModel)); }
		}

		public int CurrentPageCount
		{
			get => _currentPageCount;
			set
			{
				_currentPageCount = value;
				// A new page count replaces the range model with a fresh one, which goes through
				// the PageRangeViewModel setter and is therefore hooked; PagesToSummarize keeps
				// its old list until the new model raises PageIndexList.
				this.PageRangeViewModel = new PageRangeViewModel(_currentPageCount);
				NotifyPropertyChanged(nameof(CurrentPageCount));
			}
		}

		public int CurrentPageIndex
		{
			get => _currentPageIndex;
			set { _currentPageIndex = value; NotifyPropertyChanged(nameof(CurrentPageIndex)); }
		}

		public List<int> PagesToSummarize
		{
			get => _pagesToSummarize;
			set { _pagesToSummarize = value; NotifyPropertyChanged(nameof(PagesToSummarize)); }
		}

		public bool ExcludeFilteredMarkups
		{
			get => _excludeFilteredMarkups;
			set { _excludeFilteredMarkups = value; NotifyPropertyChanged(nameof(ExcludeFilteredMarkups)); }
		}

		public bool ExcludeHiddenColumns
		{
			get => _excludeHiddenColumns;
			set { _excludeHiddenColumns = value; NotifyPropertyChanged(nameof(ExcludeHiddenColumns)); }
		}

		public bool IncludeTotals
		{
			get => _includeTotals;
			set { _includeTotals = value; NotifyPropertyChanged(nameof(IncludeTotals)); }
		}

		public bool IncludePageContent
		{
			get => _includePageContent;
			set { _includePageContent = value; NotifyPropertyChanged(nameof(IncludePageContent)); }
		}


		public bool AppendToCurrentPDF
		{
			get => _appendToCurrentPDF;
			set
			{
				_appendToCurrentPDF = value;
				// The title depends on the append choice, so it is rebuilt before listeners hear
				// of the change.
				UpdateTitle();
				NotifyPropertyChanged(nameof(AppendToCurrentPDF));
			}
		}


		public bool UseCurrentColumnWidths
		{
			get => _useCurrentColumnWidths;
			set { _useCurrentColumnWidths = value; NotifyPropertyChanged(nameof(UseCurrentColumnWidths)); }
		}

		public string Title
		{
			get => _title;
			set { _title = value; NotifyPropertyChanged(nameof(Title)); }
		}

		public bool CreateHyperlinks
		{
			get => _createHyperlinks;
			set { _createHyperlinks = value; NotifyPropertyChanged(nameof(CreateHyperlinks)); }
		}

		public StyleEnum Style
		{
			get => _style;
			set
			{
				_style = value;

				// Flow forces Portrait and Table forces Landscape; any other value leaves
				// Orientation as it was.
				if (_style == StyleEnum.Flow)
				{
					Orientation = SummarySupport.OrientationEnum.Portrait;
				}
				else if (_style == StyleEnum.Table)
				{
					Orientation = SummarySupport.OrientationEnum.Landscape;
				}

				NotifyPropertyChanged(nameof(Style));
			}
		}

		public PreviewEnum Preview
		{
			get => _preview;
			set
			{
				_preview = value;
				NotifyPropertyChanged(nameof(Preview));
			}
		}

		public SummarySupport.PageSizeEnum PageSize
		{
			get => _pageSize;
			set { _pageSize = value; NotifyPropertyChanged(nameof(PageSize)); }
		}


		public SummarySupport.OrientationEnum Orientation
		{
			get => _orientation;
			set { _orientation = value; NotifyPropertyChanged(nameof(Orientation)); }
		}

		public double ContentPadding
		{
			get => _contentPadding;
			set { _contentPadding = value; NotifyPropertyChanged(nameof(ContentPadding)); }
		}

		public float Progress
		{
			get => _progress;
			set { _progress = value; NotifyPropertyChanged(nameof(Progress)); }
		}

		public ProgressDialogViewModel ProgressViewModel
		{
			get => _progressViewModel;
			set { _progressViewModel = value; NotifyPropertyChanged(nameof(ProgressViewModel)); }
		}

		public bool Finished
		{
			get => _finished;
			set { _finished = value; NotifyPropertyChanged(nameof(Finished)); }
		}

        public PDFSummarizer PDFSummarizer => _summarizer;

		private void Execute(object o)
		{
            // The returned task is not awaited; success is signalled inside CreateSummary, and
            // this continuation runs only when it faults.
            CreateSummary().ContinueWith(t =>
            {
                // Report the failure so the progress dialog closes instead of waiting.
                Mirilix.PDF.Util.PDFUtil.Report.Err(t.Exception);
                ProgressViewModel.Finished = true;
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public void UpdateTitle()
		{
			// Appending uses the bare summary string; otherwise the active document's file name is
			// prefixed, e.g. "Plan.pdf " followed by that string.
			if (AppendToCurrentPDF)
			{
				Title = Mirilix.Apple.Resources.Resources.StrMarkupSummary;
			}
			else
			{
				var document = AApplicationBase.Core.ActiveDocumentContext;

                // With no active document the previous Title is kept.
                if (document == null)
                    return;

				Title = System.IO.Path.GetFileName(document.Document.FileName) + " " + Mirilix.Apple.Resources.Resources.StrMarkupSummary;
			}
		}

		public void PageRangePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Only PageIndexList is acted on; other range properties are ignored.
				case (nameof(PageRangeViewModel.PageIndexList)):
					PagesToSummarize = this.PageRangeViewModel.PageIndexList;
					break;
			}
		}


        public void ProgressChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ProgressDialogViewModel.UserCancelled):
                    // A tracker exists only after the first CreateSummary call, so cancelling
                    // before that reaches nothing.
                    if (_summaryTracker != null)
                        _summaryTracker.Canceled = ProgressViewModel.UserCancelled;
                    break;
            }
        }

        /// <summary>
        /// Reads preferences to populate the view model
        /// </summary>
        public void ReadPreferences()
		{
			ExcludeFilteredMarkups = Keg.MarkupSummaryExcludeFilteredMarkups;
			ExcludeHiddenColumns = Keg.MarkupSummaryExcludeHiddenColumns;
			AppendToCurrentPDF = Keg.MarkupSummaryAppendToCurrentPDF;
			CreateHyperlinks = Keg.MarkupSummaryCreateHyperlinks;
			IncludeTotals = Keg.MarkupSummaryIncludeTotals;
			IncludePageContent = Keg.MarkupSummaryIncludePageContent;
            // Style is set before Orientation, so the saved orientation overrides the one the
            // Style setter forces.
            Style = (StyleEnum)Keg.MarkupSummaryStyle;
            Preview = (PreviewEnum)Keg.MarkupSummaryPreviewSize;
			PageSize = (SummarySupport.PageSizeEnum)Keg.MarkupSummaryPageSize;
			Orientation = (SummarySupport.OrientationEnum)Keg.MarkupSummaryOrientation;
			UseCurrentColumnWidths = Keg.MarkupSummaryUseCurrentColumnWidths;
			ContentPadding = Keg.MarkupSummaryContentPadding;
		}

		/// <summary>
		/// Writes preferences based on this view model's state
		/// </summary>
		public void WritePreferences()
		{
			// Called only after a run that was not cancelled; enums are stored as their int values
			// and ContentPadding is narrowed to float.
			Keg.MarkupSummaryExcludeFilteredMarkups = ExcludeFilteredMarkups;
			Keg.MarkupSummaryExcludeHiddenColumns = ExcludeHiddenColumns;
			Keg.MarkupSummaryAppendToCurrentPDF = AppendToCurrentPDF;
			Keg.MarkupSummaryCreateHyperlinks = CreateHyperlinks;
			Keg.MarkupSummaryIncludeTotals = IncludeTotals;
			Keg.MarkupSummaryIncludePageContent = IncludePageContent;
			Keg.MarkupSummaryStyle = (int)Style;
			Keg.MarkupSummaryPreviewSize = (int)Preview;
			Keg.MarkupSummaryPageSize = (int)PageSize;
			Keg.MarkupSummaryOrientation = (int)Orientation;
			Keg.MarkupSummaryUseCurrentColumnWidths = UseCurrentColumnWidths;
			Keg.MarkupSummaryContentPadding = (float)ContentPadding;
		}


        public bool CanAppendToPDF
		{
			// False when there is no document, when its security flags forbid assembling, or when
			// it is remote.
			get => _document != null &&
				  _document.DocSecurityFlags.CanAssembleDocument &&
				   !_document.IsRemote;
		}

        public async Task CreateSummary()
        {
            // Clears any earlier cancellation so the finish check after this run is not skipped.
            ProgressViewModel.UserCancelled = false;

            // With no document the task completes without producing anything and Finished stays
            // false.
            if (_document != null)
            {
                _summarizer = null;
                _summaryTracker = new SummarySupport.SummaryTracker(this.ProgressViewModel);

                // Output name derives from the source name, e.g. "Plan.pdf" gives
                // "Plan_Summary.pdf".
                var filename = System.IO.Path.GetFileNameWithoutExtension(_document.FileName) + "_Summary.pdf";

                // Table style uses PDFTableSummarizer, held as a PDFSummarizer; every other style
                // uses the flow summarizer.
                if (this.Style == StyleEnum.Table)
                    _summarizer = new PDFTableSummarizer(_summaryTracker, _document, filename, this.PagesToSummarize);
                else
                    _summarizer = new PDFSummarizer(_summaryTracker, _document, filename, this.PagesToSummarize);

                _summarizer.ContentPadding = (float)this.ContentPadding;
                _summarizer.IncludeTotals = this.IncludeTotals;
                _summarizer.ExcludeHiddenColumns = this.ExcludeHiddenColumns;
                _summarizer.ExcludeFilteredMarkups = this.ExcludeFilteredMarkups;
                // Append is re-checked here because AppendToCurrentPDF can be set true after the
                // constructor cleared it.
                _summarizer.AppendToCurrentPDF = this.CanAppendToPDF ? this.AppendToCurrentPDF : false;
                _summarizer.IncludePageContent = this.IncludePageContent;
                _summarizer.UseCurrentColumnWidths = this.UseCurrentColumnWidths;
                _summarizer.Title = this.Title;
                _summarizer.CreateHyperlinks = this.CreateHyperlinks;
                // The enum values map to scale factors: Small 0 gives 1, Medium 1 gives 1.5, Large
                // 2 gives 2.
                _summarizer.PreviewFactor = ((int)this.Preview * 0.5f) + 1;


                float width, height;
                // Width and height come from the chosen page size with Orientation applied.
                GetPageSize(out width, out height);
                _summarizer.Width = width;
                _summarizer.Height = height;
                // Margins are copied from the margins view model as they stand at the moment the
                // run starts.
                _summarizer.LeftMargin = this.MarginsViewModel.Left;
                _summarizer.TopMargin = this.MarginsViewModel.Top;
                _summarizer.RightMargin = this.MarginsViewModel.Right;
                _summarizer.BottomMargin = this.MarginsViewModel.Bottom;


                // Generation runs on the thread pool, so the property changes below are raised off
                // the calling thread; if the summarizer throws, the remaining lines are skipped
                // and Execute's continuation closes the dialog.
                await Task.Run(() =>
                {
                    _summarizer.CreateSummary();
                    // The dialog is marked done even after a cancel, while Finished and the saved
                    // preferences require a run that was not cancelled.
                    ProgressViewModel.Finished = true;

                    if (!ProgressViewModel.UserCancelled)
                    {
                        Finished = true;
                        WritePreferences();
                    }
                });

            }
        }

        private void GetPageSize(out float pWidth, out float pHeight)
		{
			bool bLandscape = Orientation == SummarySupport.OrientationEnum.Landscape;
			// The page size goes to Keg as its int value together with a landscape flag, and both
			// dimensions come back through the out parameters.
			Keg.GetReportPageDimensions((int)PageSize, bLandscape, out pWidth, out pHeight);
		}
	}
}
