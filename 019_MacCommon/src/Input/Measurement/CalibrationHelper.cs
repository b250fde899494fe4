/*
 * Supplies the platform-specific pieces of the shared calibration logic. It gives the base class
 * the interaction name it uses and keeps the calibration warning flag in the show-again manager
 * under one key. When a calibration ends, it repaints the active document's canvas before the base
 * class finishes.
 */
using ValviDor.ViewModel.Core.Measurements;
using ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Types.Core.Measurements;
using PlatformCommon;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common.Input.Measurement
{
    /// <summary>
    /// Mac implementation of ACalibrationHelper. Handles non-platform specific code for calibration tools.
    /// </summary>
    public class CalibrationHelper: ACalibrationHelper
    {
        #region Constants

        /// <summary>
        /// The getter and setter of CanShowCalibrationWarning both use this key, so a stored choice
        /// reads back the value that was written.
        /// </summary>
        private const string CALIBRATION_START = "CalibrationStart";

        #endregion

        #region ACalibrationHelper Members

        protected override string StrCalibrateInteraction
        {
            get { return "MeasureCalibrate"; }
        }

        #endregion

        public override bool CanShowCalibrationWarning
        {
            get { return AApplicationBase.Core.ShowAgainManager.ShowAgain(CALIBRATION_START); }
            set { AApplicationBase.Core.ShowAgainManager.SetShowAgain(CALIBRATION_START, value); }
        }

        public CalibrationHelper(
            IInteractionManager pInteractionManager,
            IDocumentContextModel pDocumentContextModel = null,
            MeasureUnit pMeasureUnit = null)
            : base(pInteractionManager, pDocumentContextModel, pMeasureUnit)
        { }

        protected override void EndCalibration()
        {
            // The repaint runs before the base cleanup, so the active page is redrawn once
            // calibration ends.
            AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.Repaint();
            base.EndCalibration();
        }
    }
}
