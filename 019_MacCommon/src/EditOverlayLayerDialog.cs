/*
 * Dialog for editing an existing layer. RunModal builds the shared controls and loads the layer's
 * range type, current page and page list into the page range model. OK validates the name and
 * range, then pushes the values through EditLayerViewModel.SaveChanges.
 */
using AppKit;
using Foundation;
using Mac.Common.Application;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using PlatformCommon;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class EditOverlayLayerDialog : BaseOverlayLayerDialog
    {
        private readonly EditLayerViewModel _viewModel;

        public EditOverlayLayerDialog(EditLayerViewModel pViewModel)
            : base(pViewModel)
        {
            _viewModel = pViewModel;
        }

        public override void RunModal()
        {
            InitDisplay();
            // Must follow InitDisplay, which creates _pageRangeViewModel.
            _pageRangeViewModel.RangeType = this.ConvertPageRangeEnum(_viewModel.LayerItem.PageRangeType);
            _pageRangeViewModel.CurrentPageIndex = _viewModel.LayerItem.CurrentPageIndex;

            List<int> selectedPageNumbers = new List<int>();
            // Stored page indices are zero-based, but the range text uses page numbers; for
            // example, indices 0, 1, 2 and 4 become 1, 2, 3 and 5.
            for (int i = 0; i < _viewModel.LayerItem.Pages.Count; i++)
            {
                selectedPageNumbers.Add(_viewModel.LayerItem.Pages[i] + 1);
            }
            _pageRangeViewModel.CustomRange = PlatformCommonUtilities.GetPageRangeFromList(selectedPageNumbers);

            base.RunModal();
        }

        /// <summary>
        /// PageEnum Selected has no case here, so it and any other value are shown as All.
        /// </summary>
        PageRangeViewModel.RangeTypeEnum ConvertPageRangeEnum(PageRangeEnum pPageRange)
        {
            switch (pPageRange)
            {
                case PageRangeEnum.All:
                    return PageRangeViewModel.RangeTypeEnum.All;
                case PageRangeEnum.Current:
                    return PageRangeViewModel.RangeTypeEnum.Current;
                case PageRangeEnum.Custom:
                    return PageRangeViewModel.RangeTypeEnum.Custom;
                default:
                    return PageRangeViewModel.RangeTypeEnum.All;
            }
        }

        [Export("OkPressed")]
        override public async void OkPressed()
        {
            // The name is checked before the range. On either failure an error alert appears and
            // the dialog stays open.
            if (!_viewModel.ValidateLayerName(_layerNameField.StringValue))
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterValidLayerName);
            }
            else if (!_pageRangeViewModel.ComputePageRange())
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
            }
            else
            {
                _viewModel.LayerName = _layerNameField.StringValue;
                _viewModel.Color = _colorWell.Color.CGColor;
                // PageIndexList is read only after ComputePageRange has succeeded.
                _viewModel.SelectedPages = _pageRangeViewModel.PageIndexList;
                _viewModel.LayerName = _layerNameField.StringValue;
                // Updates the range fields of the cloned LayerItem before SaveChanges stores that
                // clone.
                _viewModel.SetPagesCleanText(_pageRangeViewModel.CustomRange, _pageRangeViewModel.RangeType);
                _viewModel.SaveChanges();
                base.OkPressed();
            }


        }
    }
}
