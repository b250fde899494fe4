using ValviDor.Model.Core.Measurements;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Measurements;
using Mac.Common.Application;
using Mac.Common.Input.Measurement;
using PlatformCommon;

namespace Mac.Common.Factory
{
    /// <summary>
    /// Helper class to create instances of CheckScaleOnPageModel.
    /// </summary>
    public static class ScaleCheckerFactory
    {
        /// <summary>
        /// Creates a CheckScaleOnPageModel with ScaleNotSetViewModel configured for the current page only.
        /// </summary>
        /// <returns>CheckScaleOnPageModel configured for current page.</returns>
        public static CheckScaleOnPageModel CreateCurrentOnly()
        {
            // No measure unit is passed, so the base constructor receives null for it.
            var calibrationHelper = new CalibrationHelper(
                AApplicationMac.Core.InputManager,
                AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel);
            
            // The final true marks this view model as read-only, which is what limits the check to
            // the current page.
            var readOnlyViewModel = new ScaleNotSetViewModel(
                MeasureUnitHelper.DefaultScale,
                AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel,
                true);
            
            // All three collaborators take the active document context at call time; calling with
            // no open document leaves nothing to check against.
            return new CheckScaleOnPageModel(
                AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel,
                AApplicationBase.Core.RevuContextModel.MeasurementsModelContext,
                calibrationHelper,
                readOnlyViewModel);
        }
    }
}
