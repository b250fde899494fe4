using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions;
using ValviDor.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Measurements;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Calibration common to the platforms: it switches the canvas to the platform's calibrate
    /// interaction, and back to the interaction that was current before when calibration ends.
    /// </summary>
    public abstract class ACalibrationHelper : ICalibrationHelper
    {
        private readonly IInteractionManager _interactionManager;
        private string _previousInteraction;

        protected ACalibrationHelper(IInteractionManager pInteractionManager, IDocumentContextModel pDocumentContextModel = null, MeasureUnit pMeasureUnit = null)
        {
            _interactionManager = pInteractionManager;
            DocumentContextModel = pDocumentContextModel;
            MeasureUnit = pMeasureUnit;
        }

        /// <summary>
        /// The document calibrated; null when none was given.
        /// </summary>
        protected IDocumentContextModel DocumentContextModel { get; private set; }

        /// <summary>
        /// The unit the measured length is given in; null when none was given.
        /// </summary>
        protected MeasureUnit MeasureUnit { get; private set; }

        /// <summary>
        /// Key of the platform's calibrate interaction.
        /// </summary>
        protected abstract string StrCalibrateInteraction { get; }

        /// <summary>
        /// Whether the warning shown when calibration starts may be shown again.
        /// </summary>
        public abstract bool CanShowCalibrationWarning { get; set; }

        public void StartCalibration()
        {
            _previousInteraction = _interactionManager.CurrentInteractionKey;
            _interactionManager.SetCurrentInteraction(StrCalibrateInteraction);
        }

        /// <summary>
        /// Goes back to the interaction that was current when calibration started, if there was one.
        /// </summary>
        protected virtual void EndCalibration()
        {
            if (!string.IsNullOrEmpty(_previousInteraction))
            {
                _interactionManager.SetCurrentInteraction(_previousInteraction);
            }
            _previousInteraction = null;
        }
    }
}
