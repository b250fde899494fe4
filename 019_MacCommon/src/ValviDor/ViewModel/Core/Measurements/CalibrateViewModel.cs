using System;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Ends a calibration through the dialog service: holds the length measured between the two
    /// picked points, which the calibrate end dialog asks the real length for.
    /// </summary>
    public class CalibrateViewModel : ViewModel
    {
        #region Instancing methods
        public CalibrateViewModel(float pBaseScale)
        {
            BaseScale = pBaseScale;
        }
        #endregion

        #region Properties
        public float BaseScale { get; private set; }
        #endregion
    }
}
