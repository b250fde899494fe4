/*
 * Presents a split-view dialog that collects a page range, summary options and CSV output options,
 * then hands them to a CSVSummaryViewModel. The constructor stores the view model and creates
 * every control with its initial value taken from it. Only then does it lay the controls out with
 * Auto Layout; layout must follow creation because it reads the page range view's intrinsic size
 * and constrains the new controls. Each checkbox writes its state back to the view model as soon
 * as it changes, so the view model already holds every option when OK is pressed. OK validates the
 * range, copies the chosen page indices and asks the view model to create the summary.
 */
using System;
using AppKit;
using ObjCRuntime;
using Foundation;
using MacUIControls;
using PlatformCommon;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class CSVSummaryDialog : SplitViewDialog
    {
        #region Fields

        private CSVSummaryViewModel _viewModel;

        /// <summary>
        /// Page selection control; OkPressed reads PageIndexList from its view model only after
        /// validation succeeds.
        /// </summary>
        private PageRangeView _pageRangeView;
        private NSView _summaryOptionsView;
        private NSView _csvOptionsView;
        private CheckmarkLabelView _excludeFilteredMarkups;
        private CheckmarkLabelView _excludeHiddenColumns;
        private CheckmarkLabelView _formatNumbers;
        private CheckmarkLabelView _includeColumnHeaders;
        private CheckmarkLabelView _includeIDColumns;
        private CheckmarkLabelView _openFileAfterCreation;
        private CheckmarkLabelView _includeMeasurementUnits;
        private PopUpButtonLabelView _includedContent;
        /// <summary>
        /// Kept as a field because the Include popup is added to this section and constrained after
        /// the section is built.
        /// </summary>
        private LabeledSectionView _csvOptionsSection;

        #endregion

        #region Constructor

        public CSVSummaryDialog(string pTitle, CSVSummaryViewModel pViewModel)
            : base(pTitle)
        {
            _viewModel = pViewModel;
            CreateControls();
            LayoutControls(pTitle);
        }

        #endregion

        /// <summary>
        /// Fixed default width in points; it is also the lower bound for the section width computed
        /// in LayoutControls.
        /// </summary>
        protected override int Width
        {
            get { return 260; }
        }

        protected override int Height
        {
            get { return 500; }
        }

        protected override bool HasCancelButton
        {
            get { return true; }
        }

        public PageRangeView PageRangeView
        {
            get { return _pageRangeView; }
        }

        #region IButtonDialogActions Implementation

        /// <summary>
        /// Closes the dialog before writing PagesToSummarize and calling CreateSummary; an invalid
        /// range shows an error alert instead and leaves the dialog open for correction.
        /// </summary>
        public override void OkPressed()
        {
            if (ValidatePageRange())
            {
                Close();
                _viewModel.PagesToSummarize = _pageRangeView.ViewModel.PageIndexList;
                _viewModel.CreateSummary();
            }
            else
            {
                Application.AApplicationMac.Core.ShowErrorAlert(Resources.StrError,
                    Resources.StrEnterPageRange);
            }
        }

        #endregion

        #region Control Creation

        private void CreateControls()
        {
            // The page range starts from the active page plus any thumbnail selection, which
            // DialogUtilities returns sorted ascending.
            var activePageIndex = _viewModel.CurrentPageIndex;
            var listOfSelectedPages = DialogUtilities.GetSelectedPageIndices();
            var pageRangeViewModel = new PageRangeViewModel(_viewModel.CurrentPageCount)
            {
                SelectedPages = listOfSelectedPages,
                CurrentPageIndex = activePageIndex
            };

            const int DPI_TOP_ADJUST = 25;
            // Auto Layout positions this view, so autoresizing-mask constraints are turned off.
            _pageRangeView = new PageRangeView(pageRangeViewModel, DPI_TOP_ADJUST, true, true)
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            addSummaryOptionsView();
            addCSVOptionsView();
        }

        private void addSummaryOptionsView()
        {
            _summaryOptionsView = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };
            // Each handler reads the very field it is being assigned to; this works because the
            // lambda runs only on a later click, after the assignment has finished.
            _excludeFilteredMarkups = AddNewCheckmarkControl(_summaryOptionsView, Resources.StrExcludeFilteredMarkups,
                    _viewModel.ExcludeFilteredMarkups, (s, e) => _viewModel.ExcludeFilteredMarkups = _excludeFilteredMarkups.State);

            _excludeHiddenColumns = AddNewCheckmarkControl(_summaryOptionsView, Resources.StrExcludeHiddenColumns, 
                    _viewModel.ExcludeHiddenColumns, (s, e) => _viewModel.ExcludeHiddenColumns = _excludeHiddenColumns.State);

            _formatNumbers = AddNewCheckmarkControl(_summaryOptionsView, Resources.StrFormatNumbers, _viewModel.FormatNumbers, (s, e) => _viewModel.FormatNumbers = _formatNumbers.State);
        }

        private void addCSVOptionsView()
        {
            _csvOptionsView = new NSView { TranslatesAutoresizingMaskIntoConstraints = false };
            _includeColumnHeaders = AddNewCheckmarkControl(_csvOptionsView, Resources.StrIncludeColumnHeaders,
                    _viewModel.IncludeColumnHeaders, (s, e) => _viewModel.IncludeColumnHeaders = _includeColumnHeaders.State);

            _includeIDColumns = AddNewCheckmarkControl(_csvOptionsView, Resources.StrIncludeIdColumns,
                    _viewModel.IncludeIDColumns, (s, e) => _viewModel.IncludeIDColumns = _includeIDColumns.State);

            _openFileAfterCreation = AddNewCheckmarkControl(_csvOptionsView, Resources.StrOpenFileAfterCreation,
                    _viewModel.OpenFileAfterCreation, (s, e) => _viewModel.OpenFileAfterCreation = _openFileAfterCreation.State);

            _includeMeasurementUnits = AddNewCheckmarkControl(_csvOptionsView, Resources.StrIncludeMeasurementUnits,
                    _viewModel.IncludeMeasurementUnits,
                    (s, e) => _viewModel.IncludeMeasurementUnits = _includeMeasurementUnits.State);

            // The shared control's own handler is left empty, and selection changes reach the view
            // model through the native popup wired below.
            _includedContent = new PopUpButtonLabelView(Resources.StrInclude + ":", (s, e) => { }, new NativeControlFactory());

            //the native mac popupbutton is a different class and does not have the same interface so we'll join it here to avoid a different public api on the PopupButtonLabelView
            _includedContent.PopupButton.Action = new Selector("IncludeChanged");
            _includedContent.PopupButton.Target = this;
            _includedContent.TranslatesAutoresizingMaskIntoConstraints = false;
           
            // Item order must match the Include values, since the current value is cast to an
            // index for SelectItem and each chosen index is passed back to
            // SetIncludeValueFromIndex; Markups, Totals and Markups+Totals land at indices 0, 1
            // and 2.
            _includedContent.PopupButton.AddItem(Resources.StrMarkups);
            _includedContent.PopupButton.AddItem(Resources.StrTotals);
            _includedContent.PopupButton.AddItem(Resources.StrMarkupsTotals);
            _includedContent.PopupButton.SelectItem((int)_viewModel.Include);

            // Also forwards the selected index through the Activated event, alongside the
            // IncludeChanged action above.
            _includedContent.PopupButton.Activated += (sender, e) =>
            {
                _viewModel.SetIncludeValueFromIndex((int)(sender as NSPopUpButton).IndexOfSelectedItem);
            };

        }

        /// <summary>
        /// Export registers the selector named in the popup's Action, so AppKit can send it to this
        /// dialog as the Target.
        /// </summary>
        [Export("IncludeChanged")]
        private void IncludeChanged()
        {
            _viewModel.SetIncludeValueFromIndex((int)_includedContent.PopupButton.IndexOfSelectedItem);
        }

        #endregion

        #region Control Layout

        /// <summary>
        /// Builds the three labeled sections and sizes them, stacks the split view under the title,
        /// then chains the checkboxes and the Include popup inside their containers.
        /// </summary>
        private void LayoutControls(string pTitle)
        {
            #region Bounds/Dimensions Computations

            var baseTopY = 0;

            //page range
            var pageRangeTopAdjustY = 135;
            var verticalSpaceBtwPageRangeAndNumElmp = 18;
            var sectionVerticalSpacing = 5;
            // The page range section reuses its top adjustment of 135 points as its height.
            var pageRangeSectionHeight = pageRangeTopAdjustY;
            #endregion

            #region Page Range

            var DPI_SECTION_HEIGHT = 23;
            var DPI_SECTION_OFFSET = 140;

            //for some reason the page range view needs to be wider than it's subcontent so we use the it's intrinsic
            //content size for the width of the section and the content, but since we also need a default sane width
            //in situations where the page range view is not shown or cannot be computed we make sure not to be
            //smaller than our default with.
            var realmWidthForPageRange = Math.Max(Width, (int)_pageRangeView.IntrinsicContentSize.Width);

            var DPI_SECTION_BORDER_HORIZONTAL_ADJUST = -3;

            // All three sections share this width: an intrinsic width of 310 gives 310, while 240
            // is raised to the 260 default.
            var pageRangeSection = new LabeledSectionView(Resources.StrPageRange, _pageRangeView,
                    sectionVerticalSpacing, DPI_SECTION_OFFSET, DPI_SECTION_BORDER_HORIZONTAL_ADJUST, realmWidthForPageRange, "PageRangeSection");

            #endregion

            #region Summary Options

            var DPI_SUMMARY_OPTIONS_HEIGHT = 120;

            var documentOptionsSection = new LabeledSectionView(Resources.StrSummaryOptions, _summaryOptionsView, DPI_SECTION_HEIGHT,
                DPI_SECTION_OFFSET, 1, realmWidthForPageRange, "SummaryOptionsSection");


            #endregion

            #region CSV Options

            var DPI_CSV_SECTION_HEIGHT = 200;
            var verticalSpaceCSVBtwSubviews = 15;

            _csvOptionsSection = new LabeledSectionView(Resources.StrCsvOptions, _csvOptionsView,
                    DPI_SECTION_HEIGHT, DPI_SECTION_OFFSET, 1, realmWidthForPageRange, "CSVOptionsSection");

            //add subviews to their LabeledSectionViews
            AddSectionView(pageRangeSection, pageRangeSectionHeight);
            AddSectionView(documentOptionsSection, DPI_SUMMARY_OPTIONS_HEIGHT);
            AddSectionView(_csvOptionsSection, DPI_CSV_SECTION_HEIGHT);

            // The content views get the same heights as their sections, 135, 120 and 200 points,
            // which total 455.
            MacUIControls.ConstraintUtilities.SetComponentHeight(SplitView, _pageRangeView, pageRangeSectionHeight);
            MacUIControls.ConstraintUtilities.SetComponentHeight(SplitView, _summaryOptionsView, DPI_SUMMARY_OPTIONS_HEIGHT);
            MacUIControls.ConstraintUtilities.SetComponentHeight(SplitView, _csvOptionsView, DPI_CSV_SECTION_HEIGHT);

            #endregion

            // Pins the split view directly under the title field with no gap, and the page range
            // section is then placed 18 points from the content view's top.
            AddTopConstraint(ContentView, SplitView, TitleField, baseTopY);
            MacUIControls.ConstraintUtilities.SetPositionFromTop(ContentView, pageRangeSection, verticalSpaceBtwPageRangeAndNumElmp);

            #region checkmarkViews

            var verticalSpaceBtwCheckmarks = 15;
            var checkmarkWidth = 300;

            // Each checkbox sits 15 points below the one before it and is laid out with width 300.
            LayoutCheckmarkViews(verticalSpaceBtwCheckmarks, checkmarkWidth);

            #endregion

            #region CSV options

            // The popup must join the section's view hierarchy before any constraints that relate
            // it to other views there are added.
            _csvOptionsSection.AddSubview(_includedContent);

            var splitHeight = 20;

            AddTopConstraint(_csvOptionsSection, _includedContent, _includeMeasurementUnits, verticalSpaceCSVBtwSubviews);
            MacUIControls.ConstraintUtilities.SetComponentHeight(_csvOptionsSection, _includedContent, splitHeight);
            // Puts the popup's right edge 149 points right of the CSV options view's left edge;
            // the popup sits 15 points below the last checkbox and is 20 points tall.
            var xCenterOffset = 149;
            var rightSideCenter = NSLayoutConstraint.Create(_includedContent, NSLayoutAttribute.Right,
                    NSLayoutRelation.Equal, _csvOptionsView, NSLayoutAttribute.Left, 1, xCenterOffset);
            _csvOptionsSection.AddConstraint(rightSideCenter);

            #endregion
        }

        private void LayoutCheckmarkViews(int pVerticalSpacing, int pWidth)
        {
            
            // The first checkbox in each group is pinned to its container's top, and each later
            // one is chained below the one before it, so reordering checkboxes means rewiring
            // these pairs.
            var summaryOptionsTopConstraint = NSLayoutConstraint.Create(_excludeFilteredMarkups, NSLayoutAttribute.Top,
                NSLayoutRelation.Equal, _summaryOptionsView, NSLayoutAttribute.Top, 1, 0);

            _summaryOptionsView.AddConstraint(summaryOptionsTopConstraint);
            AddTopConstraint(_summaryOptionsView, _excludeHiddenColumns, _excludeFilteredMarkups, pVerticalSpacing);
            AddTopConstraint(_summaryOptionsView, _formatNumbers, _excludeHiddenColumns, pVerticalSpacing);

            LayoutComponent(_summaryOptionsView, 0, pWidth, "_excludeHiddenColumns", _excludeHiddenColumns);
            LayoutComponent(_summaryOptionsView, 0, pWidth, "_formatNumbers", _formatNumbers);

            var csvOptionsTopConstraint = NSLayoutConstraint.Create(_includeColumnHeaders, NSLayoutAttribute.Top,
                NSLayoutRelation.Equal, _csvOptionsView, NSLayoutAttribute.Top, 1, 0);
            _csvOptionsView.AddConstraint(csvOptionsTopConstraint);
            AddTopConstraint(_csvOptionsView, _includeIDColumns, _includeColumnHeaders, pVerticalSpacing);
            AddTopConstraint(_csvOptionsView, _openFileAfterCreation, _includeIDColumns, pVerticalSpacing);
            AddTopConstraint(_csvOptionsView, _includeMeasurementUnits, _openFileAfterCreation, pVerticalSpacing);

            LayoutComponent(_csvOptionsView, 0, pWidth, "_includeIDColumns", _includeIDColumns);
            LayoutComponent(_csvOptionsView, 0, pWidth, "_openFileAfterCreation", _openFileAfterCreation);
            LayoutComponent(_csvOptionsView, 0, pWidth, "_includeMeasurementUnits", _includeMeasurementUnits);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Delegates to the page range view model; OkPressed reads PageIndexList only after this
        /// returns true.
        /// </summary>
        public bool ValidatePageRange()
        {
            return _pageRangeView.ViewModel.ComputePageRange();
        }

        #endregion
    }
}
