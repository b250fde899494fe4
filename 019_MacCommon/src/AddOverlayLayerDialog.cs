using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using PlatformCommon;
using ObjCRuntime;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
    public class AddOverlayLayerDialog : BaseOverlayLayerDialog
    {
        private readonly AddLayerViewModel _viewModel;

        /// <summary>
        /// The file picker runs from the constructor, before RunModal. Whether a document was
        /// chosen decides whether the dialog shows at all.
        /// </summary>
        public AddOverlayLayerDialog(AddLayerViewModel pViewModel) : base(pViewModel)
        {
            _viewModel = pViewModel;
            PresentAddDocumentDialog();
        }

        public override void RunModal()
        {
            // When the picker was cancelled no document exists, so the panel closes without ever
            // being displayed.
            if (_viewModel.HasDocument)
            {
                InitDisplay();
                base.RunModal();
            }
            else			
            {
	            Close();
            }
        }
        
        #region Actions

        [Export("OkPressed")]
        public override async void OkPressed()
        {
	        if (!_viewModel.ValidateLayerName(_layerNameField.StringValue))
	        {
		        AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterValidLayerName);
		        return;
	        }
	        
	        // ComputePageRange returning false means the range text could not be parsed, and that
	        // is reported as the same page-range error.
	        if (_pageRangeViewModel.ComputePageRange())
	        {
				// A custom range is rejected when its highest index falls beyond the last page
				// index. For example, with 10 pages any custom range whose largest index is over
				// 9 fails. Max throws if PageIndexList is empty.
				if (_pageRangeViewModel.PageIndexList.Max() > _viewModel.PageCount - 1 &&
				    _pageRangeViewModel.RangeType == PageRangeViewModel.RangeTypeEnum.Custom)
				{
					AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
					return;
				}
		        
		        // All values are copied into the view model before AddLayerItem, because it reads
		        // them when creating the layer.
		        _viewModel.SelectedPages = _pageRangeViewModel.PageIndexList;
		        _viewModel.LayerName = _layerNameField.StringValue;
		        _viewModel.Color = _colorWell.Color.CGColor;
		        _viewModel.SetPagesCleanText(
			        _pageRangeViewModel.CustomRange,
			        _pageRangeViewModel.RangeType);
		        _viewModel.AddLayerItem();
		        Close();
	        }
            else
	        {
		        AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
            }
        }

        #endregion

        #region Overrides


        protected override bool HasCancelButton { get { return true; } }
        #endregion

        #region Override Methods

        protected virtual void PresentAddDocumentDialog()
        {
            IBBOpenPanel panel = MacUIControls.BBOpenPanel.OpenPanel;
            panel.CanChooseFiles = true;
            panel.CanChooseDirectories = false;
            panel.AllowedFileTypes = new[] { "pdf" };
            panel.AllowsMultipleSelection = false;

            //Show panel
            if (panel.RunModal() == (int)NSModalResponse.OK)
            {
                //Don't let the user add a document twice
                //URL objects from the NSOpenPanel are different objects
                //than the ones coming in from the overlay. Meaning they aren't perfectly
                //equal. In this way, we need a string compare to test for equality.
                if (_viewModel.ValidateDocument(panel.Urls[0].Path))
                {
                    _viewModel.OpenDocument(panel.Urls[0].Path);
                }
                else
                {
                    Mac.Common.Application.AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrDocAlreadyExistsInList);
                    // This recursive call reopens the picker after a duplicate, and repeats until
                    // a new file is chosen or the picker is cancelled.
                    PresentAddDocumentDialog();
                }
            }
        }

        #endregion
    }
}
