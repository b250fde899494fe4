/*
 * Calibration popup control, finished with the start and end points of the calibration.
 */
using Mirilix.Core.Graphics;

namespace PlatformCommon
{
	public interface IMeasureCalibratePolicy
	{
		void PresentCalibratePopup();
		void DismissCalibratePopup();
		void FinishAddingCalibration (BBPointF pStartPoint, BBPointF pEndPoint);
	}
}
