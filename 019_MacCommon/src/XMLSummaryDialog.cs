/*
 * Shows a modal split-view dialog that collects a page range and XML summary options, then starts
 * the summary. The constructor creates the controls and then lays them out into two labeled
 * sections. Each checkbox writes its state back to the view model as it changes, and the Include
 * popup maps its selected index through SetIncludeValueFromIndex. On OK, a valid page range closes
 * the dialog, copies the page indices to the view model and calls CreateSummary. An invalid range
 * shows an error and leaves the dialog open.
 */
using System;
using Mirilix.Apple.Resources;
using AppKit;
using PlatformCommon;
using MacUIControls;
using Foundation;

namespace Mac.Common
{
	public class XMLSummaryDialog : SplitViewDialog 
	{
		private XMLSummaryViewModel _viewModel;
		private PageRangeView _pageRangeView;

        private NSView _summaryOptionsView;
        private CheckmarkLabelView _excludeFilteredMarkups;
		private CheckmarkLabelView _excludeHiddenColumns;
		private CheckmarkLabelView _formatNumbers;
		private CheckmarkLabelView _includeMeasurementUnits;
		private PopUpButtonLabelView _includedContent;

		/// <summary>
		/// CreateControls must run before LayoutControls, which constrains the views it creates and
		/// reads the page range view's intrinsic width.
		/// </summary>
		public XMLSummaryDialog(string pTitle, XMLSummaryViewModel pViewModel) : base(pTitle)
		{
			_viewModel = pViewModel;
            CreateControls();
			LayoutControls(pTitle);
		}

		/// <summary>
		/// Fixed dialog size. Width also acts as the lower bound for section widths in
		/// LayoutControls.
		/// </summary>
		protected override int Width
		{
			get { return 260; }
		}

		protected override int Height
		{
			get { return 370; }
		}
		
		protected override bool HasCancelButton
		{
			get { return true; }
		}
		
		/// <summary>
		/// Close runs before the page list is copied and CreateSummary is called, so the summary
		/// work begins after the dialog has closed.
		/// </summary>
		public override void OkPressed() 
		{
            if (ValidatePageRange())
			{
				Close();

				// PageIndexList is read only after ComputePageRange has returned true through
				// ValidatePageRange.
				_viewModel.PagesToSummarize = _pageRangeView.ViewModel.PageIndexList;
                _viewModel.CreateSummary();
			}
			else
			{
                Application.AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
			}
		}

        public PageRangeView PageRangeView
        {
            get { return _pageRangeView; }
        }
		
		void CreateControls() 
		{
		    // The range model is sized by the document's page count and starts from the pages
		    // selected elsewhere and the current page index.
		    PageRangeViewModel pageRangeViewModel = new PageRangeViewModel (_viewModel.CurrentPageCount);
		    pageRangeViewModel.SelectedPages = DialogUtilities.GetSelectedPageIndices ();
		    pageRangeViewModel.CurrentPageIndex = _viewModel.CurrentPageIndex;

            int labelWidth = 25;
		    _pageRangeView = new PageRangeView (pageRangeViewModel, labelWidth, true, true);
            _pageRangeView.TranslatesAutoresizingMaskIntoConstraints = false;
		
		    addSummaryOptionsView ();
		}
		
		private void addSummaryOptionsView()
		{
			_summaryOptionsView = new NSView ();
			_summaryOptionsView.TranslatesAutoresizingMaskIntoConstraints = false;
			
			//CheckmarkLabelView view. don't need to remember to add them as subviews, because they're added in addNewCheckmarkControl
			_excludeFilteredMarkups = AddNewCheckmarkControl (_summaryOptionsView, Resources.StrExcludeFilteredMarkups, _viewModel.ExcludeFilteredMarkups, 
			(sender, e) => _viewModel.ExcludeFilteredMarkups = _excludeFilteredMarkups.State);
			
			// Each handler reads the checkbox State back into the matching view-model flag, and
			// the box's initial state comes from that same flag.
			_excludeHiddenColumns = AddNewCheckmarkControl (_summaryOptionsView, Resources.StrExcludeHiddenColumns, _viewModel.ExcludeHiddenColumns,
			(sender, e) => _viewModel.ExcludeHiddenColumns = _excludeHiddenColumns.State);
			
			_formatNumbers = AddNewCheckmarkControl (_summaryOptionsView, Resources.StrFormatNumbers, _viewModel.FormatNumbers,
			                                         (sender, e) => _viewModel.FormatNumbers = _formatNumbers.State);
			
			_includeMeasurementUnits = AddNewCheckmarkControl (_summaryOptionsView, Resources.StrIncludeMeasurementUnits, _viewModel.IncludeMeasurementUnits,
			                                                   (sender, e) => _viewModel.IncludeMeasurementUnits = _includeMeasurementUnits.State);
			
			// The constructor's change handler is empty. Include changes reach the view model
			// through both the IncludeChanged selector target and the Activated event, and each
			// path maps the selected index through SetIncludeValueFromIndex.
			_includedContent = new PopUpButtonLabelView (Resources.StrInclude + ":", (sender, e) => { }, new NativeControlFactory (), 18, 150);
			_includedContent.PopupButton.Action = new ObjCRuntime.Selector ("IncludeChanged");
			_includedContent.PopupButton.Target = this;
			_includedContent.TranslatesAutoresizingMaskIntoConstraints = false;

			// Item order has to match the numeric value of Include, since the initial selection
			// uses that value as an index: 0 is Markups, 1 is Totals and 2 is Markups with totals.
			_includedContent.PopupButton.AddItem (new NSString (Resources.StrMarkups));
			_includedContent.PopupButton.AddItem (new NSString (Resources.StrTotals));
			_includedContent.PopupButton.AddItem (new NSString (Resources.StrMarkupsTotals));
			
			//set initial value
			_includedContent.PopupButton.SelectItem ((nint)(int)_viewModel.Include);

			_includedContent.PopupButton.Activated += (sender, e) => {
				_viewModel.SetIncludeValueFromIndex((int)(sender as NSPopUpButton).IndexOfSelectedItem);
			};
		}
		
		/// <summary>
		/// Export registers the method under the selector name that was assigned as the popup's
		/// Action.
		/// </summary>
		[Export ("IncludeChanged")]
		private void IncludeChanged()
		{
			_viewModel.SetIncludeValueFromIndex((int)_includedContent.PopupButton.IndexOfSelectedItem);
		}
		
		private void LayoutControls(string pTitle)
		{
            // Layout metrics in points. Section and box heights are fixed, and the checkbox
            // spacing and width are passed on to LayoutCheckmarkViews.
            int sectionHeight = 140;
			int excludeLabelVerticalPosition = 1;
			int spacing = 15;
            int checkMarkWidthThree = 300;
            int padding = -3;
            int pageRangeBoxHeight = 135;
            int verticalSpacing = 5;
            int summaryBoxHeight = 23;
            int labelMargin = 18;
            int summaryOptionsHeight = 160;
            int includeViewWidth = 149;

            // Configure the height/width of the various sections.
            int minRequiredWidthForComponents = Math.Max(Width, (int)_pageRangeView.IntrinsicContentSize.Width);

            // Both sections take the larger of the dialog Width and the page range view's natural
            // width. For example, 260 and 300 give 300.
            var pageRangeSection = new LabeledSectionView(Resources.StrPageRange, _pageRangeView, verticalSpacing, 
                                                          sectionHeight, padding, minRequiredWidthForComponents,
                                                          pName: "PageRangeSection");
            var summaryOptionsSection = new LabeledSectionView(Resources.StrSummaryOptions, _summaryOptionsView, 
			                                                        summaryBoxHeight, sectionHeight, 
			                                                        excludeLabelVerticalPosition, 
			                                                        minRequiredWidthForComponents,
                                                                   pName: "SummaryOptionsSection");
			
			// The split view gives the page range section 135 points and the options section 160
			// points.
			AddSectionView (pageRangeSection, pageRangeBoxHeight);
			AddSectionView (summaryOptionsSection, summaryOptionsHeight);
			
			//give the components a fixed height so that they scale correctly during resize
            SplitView.SetComponentHeight(_pageRangeView, pageRangeBoxHeight);
			SplitView.SetComponentHeight (_summaryOptionsView, summaryOptionsHeight);	
			
			//put the header field and label labels in the view
			AddTopConstraint (ContentView, SplitView, TitleField, 0);

			// Places the page range section 18 points below the top of the content view.
			ContentView.SetPositionFromTop(pageRangeSection, labelMargin);

            LayoutCheckmarkViews(spacing, checkMarkWidthThree);

            summaryOptionsSection.AddSubview(_includedContent);
			
			// Pins the popup's right edge 149 points to the right of the options view's left edge.
			summaryOptionsSection.AddConstraint(NSLayoutConstraint.Create(_includedContent, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _summaryOptionsView, NSLayoutAttribute.Left, 1, includeViewWidth));

            // Places the popup 15 points below the last checkbox, the measurement units option.
            summaryOptionsSection.SetPositionBelowReference(_includeMeasurementUnits, _includedContent, 15);

		}

        private void LayoutCheckmarkViews(int pVerticalSpacing, int pWidth)
        {
            // Anchors the first checkbox to the top of the options view, and the remaining boxes
            // are chained below it.
            _summaryOptionsView.AddConstraint(NSLayoutConstraint.Create(_excludeFilteredMarkups, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _summaryOptionsView, NSLayoutAttribute.Top, 1, 0));

            // Add spacing vertically between the elements
            AddTopConstraint(_summaryOptionsView, _excludeHiddenColumns, _excludeFilteredMarkups, pVerticalSpacing);
            // Each checkbox's top is tied to the box above it with pVerticalSpacing (15 from
            // LayoutControls). This gives the order: filtered markups, hidden columns, format
            // numbers, measurement units.
            AddTopConstraint(_summaryOptionsView, _formatNumbers, _excludeHiddenColumns, pVerticalSpacing);
            AddTopConstraint(_summaryOptionsView, _includeMeasurementUnits, _formatNumbers, pVerticalSpacing);

            // Add scaling to each for resizing
            LayoutComponent(_summaryOptionsView, 0, pWidth, "_excludeHiddenColumns", _excludeHiddenColumns);
            LayoutComponent(_summaryOptionsView, 0, pWidth, "_formatNumbers", _formatNumbers);
            LayoutComponent(_summaryOptionsView, 0, pWidth, "_includeMeasurementUnits", _includeMeasurementUnits);
        }
		
        /// <summary>
        /// Returns ComputePageRange's result, and OkPressed reads PageIndexList only when this is
        /// true.
        /// </summary>
        public Boolean ValidatePageRange()
		{
		    return _pageRangeView.ViewModel.ComputePageRange ();
		}
	}
}
