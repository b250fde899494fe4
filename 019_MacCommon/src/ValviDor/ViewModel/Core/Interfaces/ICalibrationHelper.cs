namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Starts calibration: the user draws a known length on the page to set its scale.
    /// </summary>
    public interface ICalibrationHelper
    {
        void StartCalibration();
    }
}
