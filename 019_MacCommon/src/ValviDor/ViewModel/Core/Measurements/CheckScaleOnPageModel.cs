using System.Linq;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.Model.Core.Measurements;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Checks the pages of the scale view model's range (the current page, or all pages) for a
    /// saved scale. When one lacks it, or when asked to anyway, the scale-not-set dialog is shown:
    /// choosing calibrate starts calibration; a scale picked but not saved in the pages becomes
    /// the scale measuring uses on pages without one.
    /// </summary>
    public class CheckScaleOnPageModel : CheckScaleModel
    {
        private readonly IDocumentContextModel _documentContextModel;
        private readonly MeasurementsModelContext _measurementsModelContext;
        private readonly ICalibrationHelper _calibrationHelper;
        private readonly ScaleNotSetViewModel _scaleNotSetViewModel;

        public CheckScaleOnPageModel(IDocumentContextModel documentContextModel, MeasurementsModelContext measurementsModelContext,
            ICalibrationHelper calibrationHelper, ScaleNotSetViewModel scaleNotSetViewModel)
        {
            _documentContextModel = documentContextModel;
            _measurementsModelContext = measurementsModelContext;
            _calibrationHelper = calibrationHelper;
            _scaleNotSetViewModel = scaleNotSetViewModel;
        }

        /// <summary>
        /// With no document or no active page there is nothing to check, and nothing is asked.
        /// </summary>
        public override bool CheckScale(bool pAlwaysAsk)
        {
            if (_documentContextModel == null || _documentContextModel.ActivePageModel == null)
            {
                return false;
            }
            var range = _scaleNotSetViewModel.CurrentPageRangeViewModel;
            var pages = range.ComputePageRange() ? range.PageIndexList : new System.Collections.Generic.List<int> { _documentContextModel.ActivePageModel.Index };
            if (!pAlwaysAsk && pages.All(index => _documentContextModel.GetPageModel(index).XScale != null))
            {
                return true;
            }
            DialogService.ShowModal(_scaleNotSetViewModel, OnScaleDialogClosed);
            return false;
        }

        private void OnScaleDialogClosed(ClosedEventArgs pArgs)
        {
            if (_scaleNotSetViewModel.CalibrationRequested)
            {
                _calibrationHelper.StartCalibration();
                return;
            }
            if (pArgs.Result == BBDialogResult.OK && !_scaleNotSetViewModel.SaveScaleInPage)
            {
                _measurementsModelContext.CurrentScale = _scaleNotSetViewModel.SelectedScale;
            }
        }
    }
}
