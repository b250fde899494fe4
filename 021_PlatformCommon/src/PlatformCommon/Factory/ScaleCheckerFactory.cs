/*
 * Builds CheckScaleOnPageModel instances wired to the application's active document, measurement
 * context and interaction manager. Both methods build a calibration helper and a scale view model
 * seeded from the active page's X scale, or the default scale when the page has none. They differ
 * only in the flag passed to ScaleNotSetViewModel: true for the limited page check and false for
 * all pages. Each call reads whatever document is active at that moment.
 */
using AppKit;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.Core.Measurements;
using ValviDor.ViewModel.Core.Measurements;
using PlatformCommon.Input.Measurement;

namespace PlatformCommon.Factory
{
  public static class ScaleCheckerFactory
  {
    /// <summary>
    /// Generates a CheckScaleOnPageModel that sees if the current page, or
    /// any pages that it's also scaled to are missing scale
    /// </summary>
    public static CheckScaleOnPageModel CreateLimitedPages()
    {
      // Needs an active document context with an active page. Each call creates its own helper;
      // none is shared between results.
      var calibrationHelper = new CalibrationHelper(
        AApplicationBase.Core.InteractionManager,
        AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel);

      // Loads the information into the ScaleNotSetViewModel
      var scaleNotSetViewModel = new ScaleNotSetViewModel(
        AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel.XScale ?? MeasureUnitHelper.DefaultScale, 
        AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel, 
        true);

      return new CheckScaleOnPageModel(
        documentContextModel: AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel,
        measurementsModelContext: AApplicationBase.Core.RevuContextModel.MeasurementsModelContext,
        calibrationHelper: calibrationHelper,
        scaleNotSetViewModel: scaleNotSetViewModel
      );
    }

    /// <summary>
    /// Generates a CheckScaleOnPageModel that checks all pages
    /// </summary>
    public static CheckScaleOnPageModel CreateAllPages()
    {
      var calibrationHelper = new CalibrationHelper(
        AApplicationBase.Core.InteractionManager,
        AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel);

      // Loads the information into the ScaleNotSetViewModel
      var scaleNotSetViewModel = new ScaleNotSetViewModel(
        AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel.XScale ?? MeasureUnitHelper.DefaultScale,
        AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel,
        false);

      // Same wiring as CreateLimitedPages; only the ScaleNotSetViewModel flag differs.
      return new CheckScaleOnPageModel(
        documentContextModel: AApplicationBase.Core.RevuContextModel.ActiveDocumentContextModel,
        measurementsModelContext: AApplicationBase.Core.RevuContextModel.MeasurementsModelContext,
        calibrationHelper: calibrationHelper,
        scaleNotSetViewModel: scaleNotSetViewModel
      );
    }
  }
}
