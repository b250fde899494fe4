/*
 * Specializes the progress dialog with a determinate bar that runs from 0 to 1, so a fractional
 * progress value such as 0.25 shows as a quarter full.
 */
namespace Mac.Common
{
	using SelleTro;
	using CoreGraphics;
	using Foundation;
	using AppKit;
	using MacUIControls;

	public class OverlayPagesProgressDialog : ProgressDialog
	{
		public OverlayPagesProgressDialog(OverlayViewModel pViewModel, string pTitle) : base(pViewModel, pTitle)
		{
		}

		protected override void SetupProgressBar()
		{
			_progressBar = new NSProgressIndicator();
			_progressBar.TranslatesAutoresizingMaskIntoConstraints = false;
			_progressBar.MinValue = 0;
			// The range 0 to 1 matches the view model's Increment, which receives fractional
			// progress and marks the work finished once it reaches 1.
			_progressBar.MaxValue = 1;
			_progressBar.DoubleValue = 0;
			_progressBar.Indeterminate = false;
			_progressBar.AddComponent(ContentView, _messageLabel, 17, 20, 20, 20);
		}
	}
}
