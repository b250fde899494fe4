using PlatformCommon.HeaderFooter;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public partial class HeadersAndFootersDialog
    {
        /// <summary>
        /// Builds the panels from the view model's sub-models and closes when the view model
        /// reports Finished.
        /// </summary>
        public HeadersAndFootersDialog(HeadersAndFootersViewModel pViewModel) : base(pViewModel.Title)
        {
            _viewModel = pViewModel;
            Setup();
            Layout();
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }
    }
}
