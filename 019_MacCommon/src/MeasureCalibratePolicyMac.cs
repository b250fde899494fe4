/*
 * Mac handling of measurement calibration: an optional modal alert asks the user to pick two
 * points, and once both are chosen a modal dialog is run with the straight-line distance between
 * them. Dismissal needs no work because the alert blocks until it is closed.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using PlatformCommon;
using Mirilix.PDF.Util;
using Mirilix.Core.Graphics;

namespace Mac.Common
{
	public class MeasureCalibratePolicyMac : IMeasureCalibratePolicy
	{
		private const string DIALOG_NAME = "MeasureCalibrateMessage";

		public MeasureCalibratePolicyMac ()
		{
		}

		#region IMeasureCalibratePolicy implementation
		public void PresentCalibratePopup ()
		{
			// The alert shows only while the show-again setting for this dialog name is on;
			// ticking its suppression box turns that setting off for later calls.
			if (AApplicationMac.Core.ShowAgainManager.ShowAgain (DIALOG_NAME))
			{
				NSAlert alert = new NSAlert ();
				alert.ShowsSuppressionButton = true;

				alert.MessageText = Resources.StrSelectTwoPointsToCalibrate;
				alert.RunModal ();

				if (alert != null && alert.SuppressionButton.State == NSCellStateValue.On)
				{
					AApplicationBase.Core.ShowAgainManager.SetShowAgain (DIALOG_NAME, false);
				}
			}
		}

		public void DismissCalibratePopup ()
		{
			//This is handled with the modal alert
		}

		public void FinishAddingCalibration (BBPointF pStartPoint, BBPointF pEndPoint)
		{
			var markupLength = GraphicUtil.LineLength (pStartPoint, pEndPoint);

			var dialog = new CalibrateEndDialog (markupLength);

			dialog.RunModal ();
		}
		#endregion
	}
}
