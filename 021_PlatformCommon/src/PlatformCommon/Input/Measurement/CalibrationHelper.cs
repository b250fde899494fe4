using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions;
using ValviDor.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;

namespace PlatformCommon.Input.Measurement
{
  /// <summary>
  /// Helps handle checking and convert the scale for various geometry given the currently selected measure unit
  /// and measurement scope
  /// </summary>
  public class CalibrationHelper : ACalibrationHelper
  {
    /// <summary>
    /// Key for the "show again" setting of the calibration start warning.
    /// </summary>
    private const string CALIBRATION_START = "CalibrationStart";

    /// <summary>
    /// Initializes a new instance of the class
    /// </summary>
    public CalibrationHelper(
      IInteractionManager pInteractionManager,
      IDocumentContextModel pDocumentContextModel = null,
      MeasureUnit pMeasureUnit = null)
      : base(pInteractionManager, pDocumentContextModel, pMeasureUnit)
    {
    }

    protected override string StrCalibrateInteraction { get { return "MeasureCalibrate"; } }

    /// <summary>
    /// Gets/sets whether or not the calibration start warning should be shown
    /// </summary>
    public override bool CanShowCalibrationWarning
    {
      // Reading and writing go through the shared show-again store, so the choice applies across
      // helpers.
      get { return AApplicationBase.Core.ShowAgainManager.ShowAgain(CALIBRATION_START); }
      set { AApplicationBase.Core.ShowAgainManager.SetShowAgain(CALIBRATION_START, value); }
    }

    protected override void EndCalibration()
    {
      // Repaints before the base ends calibration, so calibration visuals are cleared from the
      // canvas.
      AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.Repaint();
      base.EndCalibration();
    }
  }
}
