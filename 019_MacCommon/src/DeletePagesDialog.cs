/*
 * Fixed-size panel where the user picks which pages to delete, through a page range view backed by
 * its own range view model. The chosen indices are then passed to the delete-pages view model. The
 * constructor creates the controls before laying them out, because the layout code refers to the
 * views and label created first. While the panel is open, range type changes in the range model
 * are copied to the delete model, and the OK button's enabled state follows whether the range is
 * valid.
 */
namespace Mac.Common
{
    using System.ComponentModel;
    using AppKit;
    using Mirilix.Core.Localization.Properties;
    using Resources = Mirilix.Core.Localization.Properties.Resources;
    using ElriLio.UIControls;
    using ValviDor.ViewModel.Core.PageRange;
    using Xamarin.Forms.Mac;
    using Mac.Common.Application;
    using Mac.Common.User;
    using ValviDor.ViewModel.Core;
    using System.Collections.Generic;
    using MacUIControls;

    public class DeletePagesDialog : MacUIControls.BBStyledPanel
    {
        private DeletePagesViewModel _viewModel;
        private PageRangeView _pageRangeView;
        private BBStyledTextLabel _rangeLabel;
        private PageRangeViewModel _pageViewModel;

        public DeletePagesDialog(string pTitle, DeletePagesViewModel pViewModel) : base(pTitle)
        {
            _viewModel = pViewModel;

            CreateControls();
            LayoutControls();
        }

        public override void OkPressed()
        {
            List<int> deletionIndices;
            // A range that cannot be parsed keeps the dialog open and shows an error alert instead
            // of deleting anything.
            if (_pageViewModel.TryGetPageIndexList(out deletionIndices))
            {
                // The indices are handed to the view model before DeletePages is called, and the
                // range-change handler is detached only on this successful path.
                UpdateViewModel(deletionIndices);
                Close();
                _viewModel.DeletePages();
                _pageViewModel.PropertyChanged -= ViewModelPropertyChanged;
            }
            else
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.strError, Resources.InvalidPageRanges);
            }
        }

        void UpdateViewModel(List<int> pPageIndices)
        {
            _viewModel.PagesToDelete = pPageIndices;
        }

        protected override int Width
        {
            get { return 300; }
        }

        protected override int Height
        {
            get { return 145; }
        }

        protected override bool HasCancelButton
        {
            get { return true; }
        }

        private BBStyledTextLabel AddLabel(string pStringValue)
        {
            var label = new BBStyledTextLabel(pStringValue);
            label.Font = Fonts.DefaultBoldBBFont;
            ContentView.AddSubview(label);

            return label;
        }

        void CreateControls()
        {
            // The range model offers current page, selected pages and a custom range, bounded by
            // the document's current page count. Its initial range type is copied to the delete
            // model straight away so the two start in step.
            _pageViewModel = new PageRangeViewModel(_viewModel.CurrentPageCount, Mirilix.Types.Core.Enums.PageRangeFlags.CurrentPage | Mirilix.Types.Core.Enums.PageRangeFlags.SelectedPages | Mirilix.Types.Core.Enums.PageRangeFlags.CustomRange);
            _pageViewModel.SelectedPages = DialogUtilities.GetSelectedPageIndices();
            _pageViewModel.CurrentPageIndex = _viewModel.CurrentPageIndex;
            _viewModel.RangeType = _pageViewModel.RangeType;
            _pageRangeView = new PageRangeView(_pageViewModel);
            ContentView.AddSubview(_pageRangeView);

            _rangeLabel = AddLabel(Resources.StrPageRangeColon);

            _pageViewModel.PropertyChanged += ViewModelPropertyChanged;
            OKButton.SetOneWayBinding("Enabled", nameof(_pageViewModel.IsValidRange), _pageViewModel);
        }

        void LayoutControls()
        {
            LayoutViewBelowTitle(_pageRangeView);
            ContentView.ArrangeControlsVertically(12, _pageRangeView);

            // The label is vertically centered on the range view's first radio button, and the
            // constraint below then keeps the range view 15 points to the right of the label.
            ContentView.CenterAlignControlsInPairs(_rangeLabel, _pageRangeView.RadioButtons[0]);
            ContentView.LeftAlignControlsOnParentsRight(-20, _pageRangeView);
            ContentView.RightAlignControlsOnParentsLeft(17, _rangeLabel);

            ContentView.AddConstraint(NSLayoutConstraint.Create(_pageRangeView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _rangeLabel, NSLayoutAttribute.Right, 1, 15));
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(_pageViewModel.RangeType):
                    _viewModel.RangeType = _pageViewModel.RangeType;
                    break;
            }
        }
    }
}
