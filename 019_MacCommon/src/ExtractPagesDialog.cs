/*
 * Collects a page range and five extraction options for ExtractPagesViewModel, then starts the
 * extraction. The constructor loads saved preferences into the view model before building
 * controls, so each checkbox starts from them. A page range model is watched for RangeType
 * changes, which turn the delete-after-extract option on or off. Pressing OK validates the range,
 * copies the controls into the view model, saves preferences, closes the dialog and extracts.
 * Otherwise an error alert is shown and the dialog stays open. Defaults resets the checkboxes to
 * the view model's default values.
 */
using System;
using System.Linq;
using Mirilix.Apple.Resources;
using Foundation;
using PlatformCommon;
using AppKit;
using Mac.Common.Application;
using Mac.Common.User;
using MacUIControls;
using CoreGraphics;

namespace Mac.Common
{
    public class ExtractPagesDialog : SplitViewDialog
    {
    	private ExtractPagesViewModel _viewModel;
        private PageRangeView _pageRangeView;
        private NSView _checkmarkView;
        private CheckmarkLabelView _deleteAfterExtract;
        private CheckmarkLabelView _extractSeparateFiles;
        private CheckmarkLabelView _namesFromPageLabels;
        private CheckmarkLabelView _overwriteExisting;
        private CheckmarkLabelView _openAfterExtraction;
        /// <summary>
        /// Created and subscribed in CreateControls. Its PropertyChanged handler is removed only in
        /// OkPressed after a valid range.
        /// </summary>
        private PageRangeViewModel _pageViewModel;

        public ExtractPagesDialog(string pTitle, ExtractPagesViewModel pViewModel) : base(pTitle)
        {
            _viewModel = pViewModel;
            // Must run before CreateControls, which reads the view model's properties for initial
            // checkbox states.
            _viewModel.ReadPreferences();
            CreateControls();
            LayoutControls(pTitle);
        }

        public override void OkPressed()
        {
            // An invalid or empty range keeps the dialog open and shows an error alert instead.
            if(ValidatePageRange())
            {
                UpdateViewModel();
                // The dialog closes before extraction starts; the page range handler is removed
                // only after ExtractPages returns.
                Close();
				_viewModel.ExtractPages();
                _pageViewModel.PropertyChanged -= ViewModelPropertyChanged;
            }
            else
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
            }
        }

        private void UpdateViewModel()
        {
            // Recomputed before PageIndexList is read. OkPressed reaches this method only after
            // the same call returned true.
            _pageViewModel.ComputePageRange();

            _viewModel.PagesToExtract = _pageViewModel.PageIndexList;
            _viewModel.DeletePagesAfterExtracting = _deleteAfterExtract.State;
            _viewModel.ExtractPagesAsSeparateFiles = _extractSeparateFiles.State;
            _viewModel.UsePageLabelToNameFiles = _namesFromPageLabels.State;
            _viewModel.OverwriteExistingFiles = _overwriteExisting.State;
            _viewModel.OpenFilesAfterExtraction = _openAfterExtraction.State;

            // Choices are saved as preferences before extraction, so they are kept even if
            // extraction fails.
            _viewModel.WritePreferences();
        }

        protected override int Width
        {
            // Used as the minimum content width in LayoutControls.
            get { return 260; }
        }

        protected override int Height
        {
            // Applied as the content height in LayoutControls.
            get { return 370; }
        }

        #region Overrides

        protected override bool HasCancelButton
        {
            get { return true; }
        }

        protected override bool HasDefaultsButton
        {
            get { return true; }
        }
        #endregion

        private void CreateControls()
        {
            // The range model is sized to the document's page count and starts from the current
            // page selection and current page.
            _pageViewModel = new PageRangeViewModel(_viewModel.CurrentPageCount);
            _pageViewModel.SelectedPages = DialogUtilities.GetSelectedPageIndices();
            _pageViewModel.CurrentPageIndex = _viewModel.CurrentPageIndex;

            int height = 25;

            _pageRangeView = new PageRangeView(_pageViewModel, height, true, true)
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            
            _checkmarkView = new NSView()
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            // Checkboxes with empty handlers are read only when OK is pressed.
            _deleteAfterExtract = AddNewCheckmarkControl(_checkmarkView, 
                Resources.StrDeletePagesAfterExtraction,
                _viewModel.DeletePagesAfterExtracting,
                (a, b) =>
                {
                });

            // RangeType is copied before DeleteAfterExtractControl so the decision uses the
            // initial range. The result sets both the checked state and enablement, which replaces
            // the saved preference passed just above.
            _viewModel.RangeType = _pageViewModel.RangeType;
            bool delete = _viewModel.DeleteAfterExtractControl();
            _deleteAfterExtract.SetState(delete);
            _deleteAfterExtract.Enabled = delete;

            _extractSeparateFiles = AddNewCheckmarkControl(_checkmarkView,
                Resources.StrExtractPagesAsSeparateFiles,
                _viewModel.ExtractPagesAsSeparateFiles,
                (a, b) =>
                {
                    // The two file-naming options depend on separate-file extraction. They are
                    // enabled only while it is checked.
                    _namesFromPageLabels.Enabled = _extractSeparateFiles.State;
                    _overwriteExisting.Enabled = _extractSeparateFiles.State;
                });

            _namesFromPageLabels = AddNewCheckmarkControl(_checkmarkView,
                Resources.StrUsePageLabelsToNameFiles,
                _viewModel.UsePageLabelToNameFiles,
                (a, b) =>
                {
                });
            // Initial enablement is set after each dependent control exists, since the handler
            // above refers to these fields.
            _namesFromPageLabels.Enabled = _extractSeparateFiles.State;

            _overwriteExisting = AddNewCheckmarkControl(_checkmarkView,
                Resources.StrOverwriteExistingFiles,
                _viewModel.OverwriteExistingFiles,
                (a, b) =>
                {
                });
            _overwriteExisting.Enabled = _extractSeparateFiles.State;

            _openAfterExtraction = AddNewCheckmarkControl(_checkmarkView,
                Resources.StrOpenFilesAfterExtraction,
                _viewModel.OpenFilesAfterExtraction,
                (a, b) =>
                {
                });

            // Subscribed last so every control the handler touches already exists.
            _pageViewModel.PropertyChanged += ViewModelPropertyChanged;
        }

        private void LayoutControls(string pTitle)
        {
            int sectionSpacing = 20;
            int checkmarkHeight = 100;
            int minimumPageRangeSectionHeight = 1;
            int checkmarkSpacing = 10;
            int checkmarkViewHeight = 150;
            int pageRangeOffset = -3;
            int pageRangeHeight = 147;
            int pageRangeLabelOffset = 14;
            int checkmarkLabelOffset = 23;
            int initialTitleFieldDistance = 18;

            // The dialog grows past 260 when the page range view needs more width.
            int width = Math.Max(Width, (int)_pageRangeView.IntrinsicContentSize.Width);
            var pageRangeSection = new LabeledSectionView(Resources.StrPageRange, _pageRangeView, pageRangeLabelOffset, 
                checkmarkHeight, pageRangeOffset, width, "PageRangeSection");

            var optionsSection = new LabeledSectionView(Resources.StrOptions, 
                _checkmarkView, checkmarkLabelOffset, checkmarkHeight, minimumPageRangeSectionHeight, width, "OptionsSection");

            // The page range section is given 147 points and the options section 150; the same
            // heights are set on their inner views below.
            AddSectionView(pageRangeSection, pageRangeHeight);
            AddSectionView(optionsSection, checkmarkViewHeight);

            ContentView.SetComponentHeight(_pageRangeView, pageRangeHeight);
            ContentView.SetComponentHeight(_checkmarkView, checkmarkViewHeight);

            AddTopConstraint(ContentView, SplitView, TitleField, sectionSpacing);
            // The page range section sits 18 points from the top, with the split view 20 below the
            // title field.
            ContentView.SetPositionFromTop(pageRangeSection, initialTitleFieldDistance);

            LayoutCheckmarkViews(checkmarkSpacing);
            SetContentSize(new CGSize(width, Height));
        }

        private void LayoutCheckmarkViews(int pVerticalSpacing)
        {
            int horizontalOffset = 20;
            int width = 300;


            // The first checkbox is pinned to the container's top; each of the next four follows
            // 10 points below the one before it.
            var firstCheckmarkLayout = NSLayoutConstraint.Create(_deleteAfterExtract, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
                              _checkmarkView, NSLayoutAttribute.Top, 1, 0);
            _checkmarkView.AddConstraint(firstCheckmarkLayout);

            AddTopConstraint(_checkmarkView, _extractSeparateFiles, _deleteAfterExtract, pVerticalSpacing);
            AddTopConstraint(_checkmarkView, _namesFromPageLabels, _extractSeparateFiles, pVerticalSpacing);
            AddTopConstraint(_checkmarkView, _overwriteExisting, _namesFromPageLabels, pVerticalSpacing);
            AddTopConstraint(_checkmarkView, _openAfterExtraction, _overwriteExisting, pVerticalSpacing);

            LayoutComponent(_checkmarkView, 0, width, "DeleteAfterExtract", _deleteAfterExtract);
            LayoutComponent(_checkmarkView, 0, width, "ExtractSeparateFiles", _extractSeparateFiles);
            // The two options that depend on separate files are indented 20 points under it.
            LayoutComponent(_checkmarkView, horizontalOffset, width, "NamesFromPageLabels", _namesFromPageLabels);
            LayoutComponent(_checkmarkView, horizontalOffset, width, "OverwriteExisting", _overwriteExisting);
            LayoutComponent(_checkmarkView, 0, width, "OpenAfterExtraction", _openAfterExtraction);
        }

    	public override void DefaultsPressed()
    	{
            // The delete default applies only while that option is enabled, so a disabled box is
            // never checked.
            _deleteAfterExtract.SetState(_viewModel.DeletePagesAfterExtractingDefault && _deleteAfterExtract.Enabled);
            _extractSeparateFiles.SetState(_viewModel.ExtractPagesAsSeparateFilesDefault);
            _namesFromPageLabels.SetState(_viewModel.UsePageLabelToNameFilesDefault);
            _overwriteExisting.SetState(_viewModel.OverwriteExistingFilesDefault);
            _openAfterExtraction.SetState(_viewModel.OpenFilesAfterExtractionDefault);

            // Enablement is worked out again from the reset separate-files state rather than left
            // to the checkbox handler.
            _namesFromPageLabels.Enabled = _extractSeparateFiles.State;
            _overwriteExisting.Enabled = _extractSeparateFiles.State;
    	}

        public bool ValidatePageRange()
        {
            // Also recomputes the range as a side effect; UpdateViewModel repeats the call.
            return _pageViewModel.ComputePageRange();
        }

        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                // On a range type change, the delete option is re-evaluated; when it becomes
                // disabled it is also unchecked. Other property changes are ignored.
                case "RangeType":
                    _viewModel.RangeType = _pageViewModel.RangeType;
                    _deleteAfterExtract.Enabled = _viewModel.DeleteAfterExtractControl();
                    if(!_deleteAfterExtract.Enabled)
                        _deleteAfterExtract.SetState(false);
                    break;
                default:
                    break;
            }
        }
    }
}
