using System;
using AppKit;
using System.Collections.Generic;
using Foundation;
using CoreGraphics;
using System.ComponentModel;
using Mac.Common.Application;
using Mirilix.PDF;
using MacUIControls;
using PlatformCommon;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class FlattenDialog : BBPanel
    {
        private FlattenViewModel _flattenViewModel;

        private PageRangeViewModel _pageRangeViewModel;
        private PageRangeView _pageRangeView;


        private NSView _markupTypesViewLeft;
		private CheckmarkLabelView _selectAll;
        private CheckmarkLabelView _image;
        private CheckmarkLabelView _ellipse;
        private CheckmarkLabelView _stamp;
		private CheckmarkLabelView _snapshot;
        private CheckmarkLabelView _textBoxCallout;
		private CheckmarkLabelView _penHighlighter;
        private CheckmarkLabelView _fileAttachment;
        private CheckmarkLabelView _flag;
		private CheckmarkLabelView _lineDimension;

		private NSView _markupTypesViewRight;
		private CheckmarkLabelView _areaVolume;
        private CheckmarkLabelView _polyLine;
        private CheckmarkLabelView _polygonCloud;
        private CheckmarkLabelView _cloudPlus;
        private CheckmarkLabelView _rectangle;
        private CheckmarkLabelView _note;
        private CheckmarkLabelView _underlineCrossoutCaret;
        private CheckmarkLabelView _group;
		private CheckmarkLabelView _formFields;
		private BBLabel _unflattenWarning;
        private List<CheckmarkLabelView> checkBoxList;


        private NSView _optionsView;
		private CheckmarkLabelView _allowMarkupRecovery;
        private NSMatrix _markupSelectionRadio;

        private int _leftCheckWidth;
        private int _rightCheckWidth;

        private int _labelSize;

		public FlattenDialog(string pTitle, FlattenViewModel pViewModel) : base(pTitle)
        {
            _flattenViewModel = pViewModel;
            checkBoxList = new List<CheckmarkLabelView>();

            _flattenViewModel.LoadPreferences();
            SetupUI();

            _flattenViewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        protected override bool HasCancelButton { get { return true; } }
        protected override bool HasDefaultsButton { get { return true; } }
        protected override int Height { get { return 685; } }
        protected override int Width { get { return 425; } }

        private void SetupUI()
        {
            InitializePageRangeView();
            InitializeMarkupTypeView();
            InitializeOptionsView();
            LayoutControls();
        }

        private void InitializePageRangeView()
        {
            _pageRangeViewModel = new PageRangeViewModel(_flattenViewModel.CurrentPageCount);
            _pageRangeViewModel.SelectedPages = DialogUtilities.GetSelectedPageIndices();
            _pageRangeViewModel.CurrentPageIndex = _flattenViewModel.CurrentPageIndex;
            _pageRangeView = new PageRangeView(_pageRangeViewModel, 25, true, true) {TranslatesAutoresizingMaskIntoConstraints = false};
            _pageRangeViewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        private void InitializeMarkupTypeView()
        {
			_markupTypesViewLeft = new NSView();
            _markupTypesViewLeft.TranslatesAutoresizingMaskIntoConstraints = false;

			List<String> tGreatestLengthTextList = new List<string>();

            //left column
			_selectAll = AddCheckmark(_markupTypesViewLeft, _selectAll, _markupTypesViewLeft, _flattenViewModel.SelectAll, (sender, e) => { _flattenViewModel.SelectAll = _selectAll.State; }, Resources.StrFeatureSelectAll, NSLayoutAttribute.Top, 0);
			tGreatestLengthTextList.Add(Resources.StrFeatureSelectAll);
            _image = AddCheckmark(_markupTypesViewLeft, _image, _selectAll, _flattenViewModel.Image, (sender, e) => { _flattenViewModel.Image = _image.State; }, Resources.StrFeatureImage);
			tGreatestLengthTextList.Add(Resources.StrFeatureImage);
            _ellipse = AddCheckmark(_markupTypesViewLeft, _ellipse, _image, _flattenViewModel.Ellipse, (sender, e) => { _flattenViewModel.Ellipse = _ellipse.State; }, Resources.StrFeatureEllipse);
			tGreatestLengthTextList.Add(Resources.StrFeatureEllipse);
            _stamp = AddCheckmark(_markupTypesViewLeft, _stamp, _ellipse, _flattenViewModel.Stamp, (sender, e) => { _flattenViewModel.Stamp = _stamp.State; }, Resources.StrFeatureStamp);
			tGreatestLengthTextList.Add(Resources.StrFeatureStamp);
            _snapshot = AddCheckmark(_markupTypesViewLeft, _snapshot, _stamp, _flattenViewModel.Snapshot, (sender, e) => { _flattenViewModel.Snapshot = _snapshot.State; }, Resources.StrFeatureSnapshot);
			tGreatestLengthTextList.Add(Resources.StrFeatureSnapshot);
            _textBoxCallout = AddCheckmark(_markupTypesViewLeft, _textBoxCallout, _snapshot, _flattenViewModel.TextBoxCallout, (sender, e) => { _flattenViewModel.TextBoxCallout = _textBoxCallout.State; }, Resources.StrFeatureTextBox + ", " + Resources.StrFeatureCallout);
			tGreatestLengthTextList.Add(Resources.StrFeatureTextBox + ", " + Resources.StrFeatureCallout);
			_penHighlighter = AddCheckmark(_markupTypesViewLeft, _penHighlighter, _textBoxCallout, _flattenViewModel.PenHighlighter, (sender, e) => { _flattenViewModel.PenHighlighter = _penHighlighter.State; }, Resources.StrFeaturePen + ", " + Resources.StrFeatureHighlighter);
			tGreatestLengthTextList.Add(Resources.StrFeaturePen + ", " + Resources.StrFeatureHighlighter);
            _fileAttachment = AddCheckmark(_markupTypesViewLeft, _fileAttachment, _penHighlighter, _flattenViewModel.FileAttachment, (sender, e) => { _flattenViewModel.FileAttachment = _fileAttachment.State; }, Resources.StrFeatureFileAttachment);
			tGreatestLengthTextList.Add(Resources.StrFeatureFileAttachment);
            _flag = AddCheckmark(_markupTypesViewLeft, _flag, _fileAttachment, _flattenViewModel.Flag, (sender, e) => { _flattenViewModel.Flag = _flag.State; }, Resources.StrFeatureFlag);
			tGreatestLengthTextList.Add(Resources.StrFeatureFlag);
			_lineDimension = AddCheckmark(_markupTypesViewLeft, _lineDimension, _flag, _flattenViewModel.LineDimension, (sender, e) => { _flattenViewModel.LineDimension = _lineDimension.State; }, Resources.StrFeatureLine + ", " + Resources.StrFeatureDimension);
			tGreatestLengthTextList.Add(Resources.StrFeatureLine + ", " + Resources.StrFeatureDimension);

			_leftCheckWidth = TextRenderingUtilities.MeasureMaximumTextWidth(tGreatestLengthTextList) + 20 + (int)TextRenderingUtilities.MeasureText(Resources.StrMarkupTypesColon, NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize)).Width;

            _markupTypesViewRight = new NSView();
            _markupTypesViewRight.TranslatesAutoresizingMaskIntoConstraints = false;

            tGreatestLengthTextList = new List<string>();

            //right column
            _areaVolume = AddCheckmark(_markupTypesViewRight, _areaVolume, _markupTypesViewRight, _flattenViewModel.AreaVolume, (sender, e) => { _flattenViewModel.AreaVolume = _areaVolume.State; }, Resources.StrFeatureArea + ", " + Resources.StrFeatureVolume, NSLayoutAttribute.Top, 0);
			tGreatestLengthTextList.Add(Resources.StrFeatureArea + ", " + Resources.StrFeatureVolume);
            _polyLine = AddCheckmark(_markupTypesViewRight, _polyLine, _areaVolume, _flattenViewModel.PolyLine, (sender, e) => { _flattenViewModel.PolyLine = _polyLine.State; }, Resources.StrFeaturePolyline);
			tGreatestLengthTextList.Add(Resources.StrFeaturePolyline);
			_polygonCloud = AddCheckmark(_markupTypesViewRight, _polygonCloud, _polyLine, _flattenViewModel.PolygonCloud, (sender, e) => { _flattenViewModel.PolygonCloud = _polygonCloud.State; }, Resources.StrFeaturePolygon + ", " + Resources.StrFeatureCloud);
			tGreatestLengthTextList.Add(Resources.StrFeaturePolygon + ", " + Resources.StrFeatureCloud);
			_cloudPlus = AddCheckmark(_markupTypesViewRight, _cloudPlus, _polygonCloud, _flattenViewModel.CloudPlus, (sender, e) => { _flattenViewModel.CloudPlus = _cloudPlus.State; }, Resources.StrFeatureCloudPlus);
			tGreatestLengthTextList.Add(Resources.StrFeatureCloudPlus);
            _rectangle = AddCheckmark(_markupTypesViewRight, _rectangle, _cloudPlus, _flattenViewModel.Rectangle, (sender, e) => { _flattenViewModel.Rectangle = _rectangle.State; }, Resources.StrFeatureRectangle);
			tGreatestLengthTextList.Add(Resources.StrFeatureRectangle);
            _note = AddCheckmark(_markupTypesViewRight, _note, _rectangle, _flattenViewModel.Note, (sender, e) => { _flattenViewModel.Note = _note.State; }, Resources.StrFeatureNote);
			tGreatestLengthTextList.Add(Resources.StrFeatureNote);
            _underlineCrossoutCaret = AddCheckmark(_markupTypesViewRight, _underlineCrossoutCaret, _note, _flattenViewModel.UnderlineCrossoutCaret, (sender, e) => { _flattenViewModel.UnderlineCrossoutCaret = _underlineCrossoutCaret.State; }, Resources.StrFeatureUnderline + ", " + Resources.StrFeatureCrossOut + ", " + Resources.StrFeatureCaret);
			tGreatestLengthTextList.Add(Resources.StrFeatureUnderline + ", " + Resources.StrFeatureCrossOut + ", " + Resources.StrFeatureCaret);
			_group = AddCheckmark(_markupTypesViewRight, _group, _underlineCrossoutCaret, _flattenViewModel.Group, (sender, e) => { _flattenViewModel.Group = _group.State; }, Resources.StrFeatureGroup);
			tGreatestLengthTextList.Add(Resources.StrFeatureGroup);
			_formFields = AddCheckmark(_markupTypesViewRight, _formFields, _group, _flattenViewModel.FormFields, (sender, e) => { _flattenViewModel.FormFields = _formFields.State; }, Resources.StrFeatureFormFields);
			tGreatestLengthTextList.Add(Resources.StrFeatureFormFields);

			_unflattenWarning = new BBLabel("(" + Resources.CannotUnflatten + ")");
            _rightCheckWidth = TextRenderingUtilities.MeasureMaximumTextWidth(tGreatestLengthTextList, false) + 20;

            // Set width of window based on computed widths
            SetContentSize(new CGSize(_leftCheckWidth + _rightCheckWidth, Height));

            _unflattenWarning.Font = NSFont.LabelFontOfSize(10);
            _unflattenWarning.TranslatesAutoresizingMaskIntoConstraints = false;
			_markupTypesViewRight.AddSubview(_unflattenWarning);

            //Build Lists
            BuildCheckBoxList();
        }

        private void InitializeOptionsView()
        {
            _optionsView = new NSView();
            _optionsView.TranslatesAutoresizingMaskIntoConstraints = false;
			_allowMarkupRecovery = AddCheckmark(_optionsView, _allowMarkupRecovery, _optionsView, _flattenViewModel.AllowMarkupRecovery, (sender, e) => { _flattenViewModel.AllowMarkupRecovery = _allowMarkupRecovery.State; }, Resources.AllowMarkupRecoveryUnflatten, NSLayoutAttribute.Top, 0);

            NSButtonCell rad1 = new NSButtonCell();
            rad1.SetButtonType(NSButtonType.Radio);

            _markupSelectionRadio = new NSMatrix(new CGRect(0.0f, 0.0f, 119.0f, 20.0f), NSMatrixMode.Radio, rad1, 3, 1); 
            _markupSelectionRadio.CellSize = new CGSize(300, 25);
            _markupSelectionRadio.TranslatesAutoresizingMaskIntoConstraints = false;

            _markupSelectionRadio.Cells[0].Title = Resources.FlattenAllMarkups;
            _markupSelectionRadio.Cells[0].Action = new ObjCRuntime.Selector("FlattenAllMarkups");
            _markupSelectionRadio.Cells[1].Title = Resources.ExcludeFilteredMarkups;
            _markupSelectionRadio.Cells[1].Action = new ObjCRuntime.Selector("ExcludeFilteredMarkups");
            _markupSelectionRadio.Cells[2].Title = Resources.OnlyFlattenSelectedMarkups;
            _markupSelectionRadio.Cells[2].Action = new ObjCRuntime.Selector("OnlyFlattenSelectedMarkups");
			_markupSelectionRadio.Cells[2].Enabled = AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotations.Count > 0;
			if (!_markupSelectionRadio.Cells[2].Enabled && _flattenViewModel.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.OnlyFlattenSelected)
				_flattenViewModel.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.FlattenAll;

            ApplyMarkupSetSelection();

            _optionsView.AddSubview(_markupSelectionRadio);
        }

        private void LayoutControls()
        {
            int tLeft = 155;
            _labelSize = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { Resources.StrOptionsColon, Resources.StrPageRangeColon, Resources.StrMarkupTypesColon });
            var tPageRangeView = AddBBoxSection(_pageRangeView, Resources.StrPageRangeColon, TitleField, tLeft, null, true, true, _labelSize, true, true);
            var tMarkupTypeView = LayoutMarkupTypeViews(tPageRangeView);
            AddBBoxSection(_optionsView, Resources.StrOptionsColon, tMarkupTypeView, tLeft, null, false, false, _labelSize, true, true);

            // Layout up the special case views
            _optionsView.AddConstraint(NSLayoutConstraint.Create(_markupSelectionRadio, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _allowMarkupRecovery, NSLayoutAttribute.Bottom, 1, 10));
        }

		private BBox LayoutMarkupTypeViews(NSView pViewAbove)
        {
            int tTotalOffset = 260;
			var tMarkupTypeBox = new BBox(Resources.StrMarkupTypesColon, _markupTypesViewLeft, _leftCheckWidth, _labelSize, 15, true, false, tTotalOffset - 30, true);
            ContentView.AddSubview(tMarkupTypeBox);
			LayoutViewBelowView(tMarkupTypeBox, pViewAbove);
			ContentView.AddSubview(_markupTypesViewRight);
			LayoutViewBelowView(_markupTypesViewRight, pViewAbove);

			var tLeftBoxHeightConstraint = NSLayoutConstraint.Create(tMarkupTypeBox, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, tTotalOffset);
			ContentView.AddConstraint(tLeftBoxHeightConstraint);
			var tRightBoxHeightConstraint = NSLayoutConstraint.Create(_markupTypesViewRight, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, tTotalOffset);
            ContentView.AddConstraint(tRightBoxHeightConstraint);
            var tLeftBoxLeftConstraint = NSLayoutConstraint.Create(tMarkupTypeBox, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 10);
            ContentView.AddConstraint(tLeftBoxLeftConstraint);
			var tLeftCheckContainerWidthConstraint = NSLayoutConstraint.Create(tMarkupTypeBox, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, _leftCheckWidth);// Force view width so we get exact positioning for the right side.
            ContentView.AddConstraint(tLeftCheckContainerWidthConstraint);
			var tRightCheckContainerToLeftConstraint = NSLayoutConstraint.Create(_markupTypesViewRight, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _markupTypesViewLeft, NSLayoutAttribute.Right, 1, 20);
            ContentView.AddConstraint(tRightCheckContainerToLeftConstraint);
			var tRightCheckContainerWidthConstraint = NSLayoutConstraint.Create(_markupTypesViewRight, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, _rightCheckWidth);// Force view width so we get exact positioning for the right side.
            ContentView.AddConstraint(tRightCheckContainerWidthConstraint);

			tMarkupTypeBox.AddSubview(_markupTypesViewLeft);

			_markupTypesViewRight.AddConstraint(NSLayoutConstraint.Create(_unflattenWarning, NSLayoutAttribute.Top, NSLayoutRelation.Equal, _formFields, NSLayoutAttribute.Bottom, 1, 5));
			_markupTypesViewRight.AddConstraint(NSLayoutConstraint.Create(_unflattenWarning, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _markupTypesViewRight, NSLayoutAttribute.Left, 1, 20));

			return tMarkupTypeBox;
        }

        private CheckmarkLabelView AddCheckmark(NSView pParent, CheckmarkLabelView pView, NSView pAboveView, bool pState, EventHandler pHandler, string pTitle, NSLayoutAttribute pAttribute = NSLayoutAttribute.Bottom, int pOffset = 10)
        {
            var tControlFactory = new NativeControlFactory();
            pView = new CheckmarkLabelView(pTitle, pState, pHandler, tControlFactory);
            pView.TranslatesAutoresizingMaskIntoConstraints = false;;
            pParent.AddSubview(pView);

			var tAboveConstraint = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, pAboveView, pAttribute, 1, pOffset);
            pParent.AddConstraint(tAboveConstraint);
            
            return pView;
        }

        public bool ValidatePageRange()
        {
            return _pageRangeViewModel.ComputePageRange();
        }

        /// <summary>
        /// User clicked the OK/Flatten button.
        /// Closes the dialog and flattens if the page range is valid, otherwise shows an error.
        /// </summary>
        public override void OkPressed()
        {
            var tPageRangeOkay = ValidatePageRange();

            if (tPageRangeOkay)
            {
                UpdateViewModel();
                Close();
                _flattenViewModel.ExecuteFlatten();
                _pageRangeViewModel.PropertyChanged -= ViewModelPropertyChanged;
            }
            else
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
        }

        public override void DefaultsPressed()
        {
            _pageRangeViewModel.RangeType = PageRangeViewModel.RangeTypeEnum.All;
            _flattenViewModel.LoadDefaults();
        }

        private void UpdateViewModel()
        {
            _pageRangeViewModel.ComputePageRange();
            _flattenViewModel.PagesToExtract = _pageRangeViewModel.PageIndexList;
        }

        private void BuildCheckBoxList()
        {
            foreach (var tCheckMark in _markupTypesViewLeft.Subviews)
            {
                if (tCheckMark.GetType() == typeof(CheckmarkLabelView))
                {
                    checkBoxList.Add(tCheckMark as CheckmarkLabelView);
                }
            }
            foreach (var tCheckMark in _markupTypesViewRight.Subviews)
            {
                if (tCheckMark.GetType() == typeof(CheckmarkLabelView))
                {
                    checkBoxList.Add(tCheckMark as CheckmarkLabelView);
                }
            }
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "RangeType":
                    switch (_pageRangeViewModel.RangeType)
                    {
                        case PageRangeViewModel.RangeTypeEnum.All:
							_pageRangeView.PageSelectionRadio.SelectCell(_pageRangeView.PageSelectionRadio.Cells[0]);
                            break;
                        case PageRangeViewModel.RangeTypeEnum.Custom:
							_pageRangeView.PageSelectionRadio.SelectCell(_pageRangeView.PageSelectionRadio.Cells[3]);
                            break;
                        case PageRangeViewModel.RangeTypeEnum.Current:
                            _pageRangeView.PageSelectionRadio.SelectCell(_pageRangeView.PageSelectionRadio.Cells[1]);
                            break;
                        case PageRangeViewModel.RangeTypeEnum.Selected:
							_pageRangeView.PageSelectionRadio.SelectCell(_pageRangeView.PageSelectionRadio.Cells[2]);
                            break;
                    }
                    break;
                case "Image":
                    _image.SetState(_flattenViewModel.Image);
                    break;
                case "Ellipse":
                    _ellipse.SetState(_flattenViewModel.Ellipse);
                    break;
                case "Stamp":
                    _stamp.SetState(_flattenViewModel.Stamp);
                    break;
                case "Snapshot":
                    _snapshot.SetState(_flattenViewModel.Snapshot);
                    break;
                case "TextBoxCallout":
                    _textBoxCallout.SetState(_flattenViewModel.TextBoxCallout);
                    break;
                case "PenHighlighter":
                    _penHighlighter.SetState(_flattenViewModel.PenHighlighter);
                    break;
                case "FileAttachment":
                    _fileAttachment.SetState(_flattenViewModel.FileAttachment);
                    break;
                case "Flag":
                    _flag.SetState(_flattenViewModel.Flag);
                    break;
                case "LineDimension":
                    _lineDimension.SetState(_flattenViewModel.LineDimension);
                    break;
                case "AreaVolume":
                    _areaVolume.SetState(_flattenViewModel.AreaVolume);
                    break;
                case "PolyLine":
                    _polyLine.SetState(_flattenViewModel.PolyLine);
                    break;
                case "PolygonCloud":
                    _polygonCloud.SetState(_flattenViewModel.PolygonCloud);
                    break;
                case "CloudPlus":
                    _cloudPlus.SetState(_flattenViewModel.CloudPlus);
                    break;
                case "Rectangle":
                    _rectangle.SetState(_flattenViewModel.Rectangle);
                    break;
                case "Note":
                    _note.SetState(_flattenViewModel.Note);
                    break;
                case "UnderlineCrossoutCaret":
                    _underlineCrossoutCaret.SetState(_flattenViewModel.UnderlineCrossoutCaret);
                    break;
                case "Group":
                    _group.SetState(_flattenViewModel.Group);
                    break;
                case "FormFields":
                    _formFields.SetState(_flattenViewModel.FormFields);
                    break;
                case "AllowMarkupRecovery":
                    _allowMarkupRecovery.SetState(_flattenViewModel.AllowMarkupRecovery);
                    break;
                case "SelectAll":
                    _selectAll.SetState(_flattenViewModel.SelectAll);
                    break;
                case "MarkupSet":
                    ApplyMarkupSetSelection();
                    break;
            }
        }

        [Export("FlattenAllMarkups")]
        private void FlattenAllAction()
        {
            NSCell cell = _markupSelectionRadio.Cells[0];

            if (cell.State == NSCellStateValue.On)
            {
                _flattenViewModel.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.FlattenAll;      
            }
        }

        [Export("ExcludeFilteredMarkups")]
        private void ExcludeFilteredMarkupsAction()
        {
            NSCell cell = _markupSelectionRadio.Cells[1];

            if (cell.State == NSCellStateValue.On)
            {
                _flattenViewModel.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.ExcludeFiltered;
            }
        }

        [Export("OnlyFlattenSelectedMarkups")]
        private void OnlyFlattenSelectedMarkupsAction()
        {
            NSCell cell = _markupSelectionRadio.Cells[2];

            if (cell.State == NSCellStateValue.On)
            {
                _flattenViewModel.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.OnlyFlattenSelected;
            }
        }

        private void ApplyMarkupSetSelection()
        {
            switch (_flattenViewModel.MarkupSet)
            {
                case FlattenMarkupOptions.MarkupSetEnum.FlattenAll:
                    _markupSelectionRadio.SelectCell(_markupSelectionRadio.Cells[0]);
                    break;
                case FlattenMarkupOptions.MarkupSetEnum.ExcludeFiltered:
                    _markupSelectionRadio.SelectCell(_markupSelectionRadio.Cells[1]);
                    break;
                case FlattenMarkupOptions.MarkupSetEnum.OnlyFlattenSelected:
				if (_markupSelectionRadio.Cells[2].Enabled)
					_markupSelectionRadio.SelectCell(_markupSelectionRadio.Cells[2]);
				else
					_markupSelectionRadio.SelectCell(_markupSelectionRadio.Cells[0]);
                    break;
            }
        }
    }
}
