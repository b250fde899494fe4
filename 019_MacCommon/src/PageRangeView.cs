/*
 * Page range picker that pairs a radio matrix (all pages, optional current page, optional selected
 * pages, custom range) with a text field for a custom range and a hint label. Changes flow both
 * ways with a PageRangeViewModel. Radio clicks and field edits write RangeType and CustomRange
 * into the model, and the model's PropertyChanged events drive radio selection, field text and
 * field enablement back into the view. SetupControls must run before anything touches
 * PageSelectionRadio or PageRangeField, because it creates both. Radio cells are matched to range
 * types by their titles, so the title texts built in SetupControls and the checks in RadioSelected
 * must stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using PDFKit;
using ObjCRuntime;
using MacUIControls;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class PageRangeView : NSView
    {
        /// <summary>
        /// Always the last matrix row, which is the custom range row whatever optional rows exist.
        /// </summary>
        private NSCell _customCell;
        private int _radioButtonHeight;
        private const int TEXT_PADDING = 15; // added onto radio button width due to resizing
        /// <summary>
        /// Set once at the end of SetupControls and returned by IntrinsicContentSize.
        /// </summary>
        private CGSize _intrinsicContentSize;
        
        #region Public Constants
        /// <summary>
        /// Width of the custom range field. It is part of the intrinsic width.
        /// </summary>
        public const int PAGE_RANGE_FIELD_WIDTH = 130;
        /// <summary>
        /// Extra intrinsic width. It is also reused as the character limit for the selected pages
        /// title.
        /// </summary>
        public const int VIEW_PADDING = 40;
        #endregion

        /// <summary>
        /// ViewModel must be non-null, because SetupControls reads MaxPages, CurrentPageIndex and
        /// SelectedPages from it before any check.
        /// </summary>
        public PageRangeView(PlatformCommon.PageRangeViewModel pViewModel, int pRadioButtonHeight = 30, bool pHasCurrentRadio = false, bool pHasSelectedRadio = false) : base()
        {
            HasCurrentRadioButton = pHasCurrentRadio;
            HasSelectedRadioButton = pHasSelectedRadio;
            ViewModel = pViewModel;
            _radioButtonHeight = pRadioButtonHeight;

            SetupControls(ViewModel.MaxPages);

            // The field starts in the model's CustomRangeEnabled state; the change notification
            // keeps it in step.
            PageRangeField.TextField.Enabled = ViewModel.CustomRangeEnabled;

            // Subscribe after the controls exist, since the handler writes to PageRangeField and
            // PageSelectionRadio.
            ViewModel.PropertyChanged += ViewModelPropertyChanged;
            SelectRangeType();

            // A non-empty saved custom range wins over the model's RangeType. SelectCustomCell
            // forces RangeType to Custom.
            if (ViewModel != null && ViewModel.CustomRange.Length > 0)
            {
                SelectCustomCell();
            }
        }

        /// <summary>
        /// Mirrors model changes into the controls. A property name that is not listed is ignored.
        /// </summary>
        void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CustomRangeEnabled":
                    PageRangeField.TextField.Enabled = ViewModel.CustomRangeEnabled;
                    break;
                case "RangeType":
                    SelectRangeType();
                    break;
                case "CustomRange":
                    PageRangeField.TextField.StringValue = ViewModel.CustomRange;
                    break;

            }
        }

        /// <summary>
        /// Selects the corresponding option for the page
        /// </summary>
        void SelectRangeType()
        {
            // Titles carry suffixes such as " (1-10)", so the lookup matches on containment of the
            // bare resource string rather than on equality.
            string title = GetDisplayForPageEnum(ViewModel.RangeType);
            // Null when the matching row was not created (for example Current without
            // HasCurrentRadioButton), in which case the current selection stays.
            NSCell cell = GetCellForTitle(title);
            if (cell != null)
                PageSelectionRadio.SelectCell(cell);
        }

        /// <summary>
        /// Retruns the cell for a given
        /// </summary>
        /// <param name="pTitle">P title.</param>
        NSCell GetCellForTitle(string pTitle)
        {
            // Returns the first cell in row order. An empty pTitle is contained in every title, so
            // it yields the first row, which is All pages.
            return PageSelectionRadio.Cells.FirstOrDefault(cell => cell.Title.Contains(pTitle));
        }

        string GetDisplayForPageEnum(PlatformCommon.PageRangeViewModel.RangeTypeEnum pRangeType)
        {
            switch (pRangeType)
            {
                case PlatformCommon.PageRangeViewModel.RangeTypeEnum.All:
                    return Resources.StrAllPages;
                case PlatformCommon.PageRangeViewModel.RangeTypeEnum.Custom:
                    return Resources.StrCustomRange;
                case PlatformCommon.PageRangeViewModel.RangeTypeEnum.Current:
                    return Resources.StrCurrent;
                case PlatformCommon.PageRangeViewModel.RangeTypeEnum.Selected:
                    return Resources.StrSelected;
                // Unknown enum values map to an empty string, which GetCellForTitle resolves to
                // the All pages row.
                default:
                    return string.Empty;
            }
        }

        #region Public Properties

        /// <summary>
        /// Measured widest title plus TEXT_PADDING. It sets the matrix width and the left offset of
        /// the custom field.
        /// </summary>
        public int RadioButtonWidth { get; set; }

        public bool HasCurrentRadioButton { get; set; }

        public bool HasSelectedRadioButton { get; set; }

        public CustomRangeField PageRangeField { get; set; }

        public NSMatrix PageSelectionRadio { get; set; }

        public PlatformCommon.PageRangeViewModel ViewModel { get; set; }

        public BBLabel CustomLabel { get; set; }

        public override CoreGraphics.CGSize IntrinsicContentSize
        {
            get
            {
                return _intrinsicContentSize;
            }
        }

        #endregion

        /// <summary>
        /// Sets up the controls for the page range view, all the UI stuff
        /// is in this function
        /// </summary>
        /// <param name="maxPages">Max pages.</param>
        void SetupControls(int pMaxPages)
        {
            // All pages and Custom are always present. Each flag adds one row, so there are 2 to 4
            // rows.
            int numberOfLines = 2;
            if (HasCurrentRadioButton)
                numberOfLines++;
            if (HasSelectedRadioButton)
                numberOfLines++;

            string allPagesText = Resources.StrAllPages;
            // One-based range text, e.g. MaxPages 10 gives " (1-10)" and MaxPages 1 gives " (1)".
            if (pMaxPages == 1)
            {
                allPagesText += " (1)";
            }
            else
            {
                allPagesText += " (1-" + pMaxPages.ToString() + ")";
            }

            string currentPageText = Resources.StrCurrent;
            if (HasCurrentRadioButton)
            {
                // CurrentPageIndex is zero-based, so index 4 shows as " (5)".
                currentPageText += " (" + (ViewModel.CurrentPageIndex + 1).ToString() + ")";
            }

            string selectedPagesText = Resources.StrSelected;
            if (HasSelectedRadioButton)
            {
                selectedPagesText = Resources.StrSelected + " (";
                List<int> secondaryList = new List<int>();
                foreach (int page in ViewModel.SelectedPages)
                {
                    // Converts the selection to one-based page numbers for display.
                    secondaryList.Add(page + 1);
                }

                // A single page is shown directly, e.g. {6} gives "(7)". Any other count,
                // including zero, goes through GetPageRangeFromList.
                if (secondaryList.Count == 1)
                {
                    selectedPagesText = selectedPagesText + secondaryList[0].ToString() + ")";
                }
                else
                {

                    selectedPagesText += PlatformCommon.PlatformCommonUtilities.GetPageRangeFromList(secondaryList);

                    int maxCharacterCount = VIEW_PADDING;
                    if (selectedPagesText.Length > maxCharacterCount)
                    {
                        // Caps the title at 40 characters: the first 36 are kept and "...)" is
                        // appended, so a 52-character title becomes 40.
                        selectedPagesText = selectedPagesText.Substring(0, maxCharacterCount - 4) + "...)";
                    }
                    else
                    {
                        selectedPagesText += ")";
                    }
                }
            }

            // The width is measured over all four texts even when an optional row is hidden, in
            // which case its bare resource string is measured.
            List<string> allLines = new List<string>();
            allLines.Add(allPagesText);
            allLines.Add(currentPageText);
            allLines.Add(selectedPagesText);
            allLines.Add(Resources.StrCustomRange);

            // E.g. a widest title of 150 points gives RadioButtonWidth 165.
            RadioButtonWidth = MacUIControls.TextRenderingUtilities.MeasureMaximumTextWidth(allLines, false) + TEXT_PADDING;

            int radioHeight = 25;
            // A negative offset places the field's top above the matrix bottom, pulling it up
            // beside the last row. With a Current row the offset is -25 instead of -28.
            int radioAdjust = -28;
            int verticalSpaceBetween = 30;
            int left = 22;
            int labelVerticalpos = 10;

            if (HasCurrentRadioButton)
                radioAdjust = -25;

            NSButtonCell cell = new NSButtonCell();
            cell.SetButtonType(NSButtonType.Radio);

            // One column, numberOfLines rows. Every cell is a copy of the radio prototype cell.
            PageSelectionRadio = new NSMatrix(new CGRect(0, 0, RadioButtonWidth, _radioButtonHeight), NSMatrixMode.Radio, cell, numberOfLines, 1);
            // Captured before titles are assigned; it is the same row that receives the custom
            // title below.
            _customCell = PageSelectionRadio.Cells[numberOfLines - 1];
            PageSelectionRadio.CellSize = new CGSize(RadioButtonWidth, _radioButtonHeight);
            PageSelectionRadio.TranslatesAutoresizingMaskIntoConstraints = false;

            // Titles fill rows in order, so after the optional rows i equals numberOfLines - 1,
            // the custom row.
            int i = 0;
            PageSelectionRadio.Cells[i++].Title = allPagesText;
            if (HasCurrentRadioButton)
                PageSelectionRadio.Cells[i++].Title = currentPageText;
            if (HasSelectedRadioButton)
                PageSelectionRadio.Cells[i++].Title = selectedPagesText;

            PageSelectionRadio.Cells[i].Title = Resources.StrCustomRange;

            // Clicks call the exported RadioSelected method on this view.
            PageSelectionRadio.Target = this;
            PageSelectionRadio.Action = new Selector("RadioSelected");
            AddSubview(PageSelectionRadio);

            //TextField
            PageRangeField = CreatePageRangeField();
            // Every keystroke is pushed into ViewModel.CustomRange.
            PageRangeField.TextField.Changed += TextChanged;
            AddSubview(PageRangeField);

            //CustomLabel
            CustomLabel = new BBLabel(Resources.StrSpecificPages);
            // labelVerticalpos (10) is used here as the font's point size.
            CustomLabel.Font = NSFont.SystemFontOfSize(labelVerticalpos);
            CustomLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview(CustomLabel);

            // The matrix is pinned to the view's top. The field hangs off the matrix bottom, and
            // the label sits 30 points below the field's top.
            AddTopConstraint(PageSelectionRadio, this, 0);
            var middle = NSLayoutConstraint.Create(PageRangeField, NSLayoutAttribute.Top, NSLayoutRelation.Equal, PageSelectionRadio, NSLayoutAttribute.Bottom, 1, radioAdjust);
            AddConstraint(middle);

            AddTopConstraint(CustomLabel, PageRangeField, verticalSpaceBetween);

            // Setup Basic Width Values;
            ConstraintUtilities.SetComponentWidth(this, PageSelectionRadio, RadioButtonWidth);
            ConstraintUtilities.SetComponentWidth(this, PageRangeField, PAGE_RANGE_FIELD_WIDTH);

            // Start Going From The the Left Edge For PageRangeField and CustomLabel
            ConstraintUtilities.SetPositionFromLeft(this, PageRangeField, RadioButtonWidth);
            // The label starts at x = 22, under the radio text rather than under the field.
            ConstraintUtilities.SetPositionFromLeft(this, CustomLabel, left);
            ConstraintUtilities.SetComponentHeight(this, PageRangeField, radioHeight);

            // E.g. RadioButtonWidth 165 gives 165 + 130 + 40 = 335 wide. The height is the field's
            // 25.
            var intrinsicContentSizeWidth = RadioButtonWidth + PAGE_RANGE_FIELD_WIDTH + VIEW_PADDING;
            _intrinsicContentSize = new CoreGraphics.CGSize(intrinsicContentSizeWidth, radioHeight);
        }

        /// <summary>
        /// Turns the whole view on or off: the range choices, and the custom field only while a
        /// custom range is chosen.
        /// </summary>
        public void SetControlsEnabledState(bool pEnabled)
        {
            PageSelectionRadio.Enabled = pEnabled;
            // The field is only enabled when the whole view is on and the model allows a custom
            // range.
            PageRangeField.TextField.Enabled = pEnabled && ViewModel.CustomRangeEnabled;
        }

        /// <summary>
        /// Virtual so subclasses can supply a different field. It is called once from
        /// SetupControls, and the field starts with the model's current CustomRange.
        /// </summary>
        protected virtual CustomRangeField CreatePageRangeField()
        {
            CustomRangeField pageRangeField = new CustomRangeField(this);
            pageRangeField.Label.TextColor = NSColor.Black;
            pageRangeField.TranslatesAutoresizingMaskIntoConstraints = false;
            pageRangeField.TextField.PlaceholderString = "(e.g. 2-4, 6, 8-12)";
            pageRangeField.TextField.StringValue = ViewModel.CustomRange;
            return pageRangeField;
        }

        void TextChanged(object pObject, EventArgs pEventArgs)
        {
            // If the model raises CustomRange for this set, ViewModelPropertyChanged writes the
            // same text back into the field.
            ViewModel.CustomRange = PageRangeField.TextField.StringValue;
        }
            
        /// <summary>
        /// Adds a top constraint
        /// </summary>
        /// <param name="component">Component.</param>
        /// <param name="otherComponent">Other component.</param>
        /// <param name="distance">Distance.</param>
        void AddTopConstraint(NSView pView, NSView pOtherView, int pDistance)
        {
            // Aligns pView's top with pOtherView's top, offset by pDistance points downward.
            var top = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pOtherView, NSLayoutAttribute.Top, 1, pDistance);
            AddConstraint(top);
        }

        /// <summary>
        /// Adds a width layout constraint
        /// </summary>
        /// <param name="left">Space Left.</param>
        /// <param name="length">Length.</param>
        /// <param name="name">Name.</param>
        /// <param name="view">View.</param>
        void AddWidthLayoutConstraint(int pLeft, int pLength, string pName, NSView pView)
        {
            // The dictionary maps pName to pView and is passed as the views argument of
            // FromVisualFormat, with no metrics.
            NSMutableDictionary metrics = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { pView }, new NSString[] { new NSString(pName) });
            // E.g. pLeft 22, pLength 130, pName "field" gives "|-22-[field(==130)]|", which pins
            // both edges of the superview.
            NSLayoutConstraint[] constraint = NSLayoutConstraint.FromVisualFormat(String.Concat("|-", pLeft.ToString(), "-[", pName, "(==", pLength.ToString(), ")]|"), 0, null, metrics);
            AddConstraints(constraint);
        }

        #region Public Methods

        /// <summary>
        /// Gets the page range based on what got selected in the Radio Selected
        /// </summary>
        /// <returns>The page range.</returns>
        public bool ValidatePageRange()
        {
            // Copies the field text into the model first, so the range is computed from what is on
            // screen.
            ViewModel.CustomRange = PageRangeField.TextField.StringValue;
            return ViewModel.ComputePageRange();
        }

        [Export("RadioSelected")]
        void RadioSelected()
        {
            // Syncs the typed text before changing RangeType, so the model holds the current
            // custom text whichever row is picked.
            ViewModel.CustomRange = PageRangeField.TextField.StringValue;

            // The custom row title has no suffix, so equality works here. The Selected and Current
            // rows carry page suffixes and need StartsWith. Checks run in this order, and the
            // first match wins.
            if (PageSelectionRadio.SelectedCell.Title == Resources.StrCustomRange)
            {
                ViewModel.RangeType = PlatformCommon.PageRangeViewModel.RangeTypeEnum.Custom;
            }
            else if (PageSelectionRadio.SelectedCell.Title.StartsWith(Resources.StrSelected))
            {
                ViewModel.RangeType = PlatformCommon.PageRangeViewModel.RangeTypeEnum.Selected;
            }
            else if (PageSelectionRadio.SelectedCell.Title.StartsWith(Resources.StrCurrent))
            {
                ViewModel.RangeType = PlatformCommon.PageRangeViewModel.RangeTypeEnum.Current;
            }
            else
            {
                // Any other title, including All pages with its suffix, maps to All.
                ViewModel.RangeType = PlatformCommon.PageRangeViewModel.RangeTypeEnum.All;
            }
        }

        /// <summary>
        /// Selects the custom cell.
        /// </summary>
        public void SelectCustomCell()
        {
            // Null only before SetupControls has run.
            if (_customCell != null)
            {
                PageSelectionRadio.SelectCell(_customCell);
                // The resulting RangeType notification calls SelectRangeType, which selects the
                // same custom row again by title.
                ViewModel.RangeType = PlatformCommon.PageRangeViewModel.RangeTypeEnum.Custom;
            }
        }

        #endregion

        #region Internal Classes

        /// <summary>
        /// Custom range field gets specified when the custom selection is made
        /// </summary>
        public class CustomRangeField : BBLabelWithTextField
        {
            /// <summary>
            /// A weak reference, because the owning view also holds this field as a subview and
            /// property.
            /// </summary>
            WeakReference<PageRangeView> _view;

            /// <summary>
            /// Created with an empty label text; PageRangeView fills in the text field itself.
            /// </summary>
            public CustomRangeField(PageRangeView pView) : base(string.Empty, new NativeControlFactory())
            {
                _view = new WeakReference<PageRangeView>(pView);
            }

            public override void MouseDown(NSEvent e)
            {
                PageRangeView pageRangeView;
                // Once the view has been collected, the click is dropped and not forwarded.
                if (!_view.TryGetTarget(out pageRangeView))
                    return;

                // RangeType is set to Custom before the click reaches the text field, and the
                // radio is synced afterwards.
                pageRangeView.ViewModel.RangeType = PlatformCommon.PageRangeViewModel.RangeTypeEnum.Custom;
                base.TextField.MouseDown(e);
                pageRangeView.SelectCustomCell();
            }
        }
        #endregion
    }
}
