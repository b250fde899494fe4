/*
 * A modal panel with a spinner and a message, shown while waiting for a host to grant access.
 * RunModal starts a background wait on the AccessGranted semaphore. The dialog closes on the main
 * thread when the semaphore is released, when the caller's token is cancelled, or when Cancel is
 * pressed. Cancelled then tells the caller whether the wait ended by cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Mirilix.Apple.Resources;
using MacUIControls;

namespace Mac.Common
{
	public class PendingAccessDialog : BBPanel
	{
		private readonly CancellationTokenSource _cancel;

		public PendingAccessDialog(SemaphoreSlim accessGranted, CancellationToken linkedCancelToken) : base(Resources.StrJoinPending)
		{
			AccessGranted = accessGranted;
			_cancel = new CancellationTokenSource();
			// Linking both tokens lets either the caller or the Cancel button end the wait.
			CancelToken = CancellationTokenSource.CreateLinkedTokenSource(linkedCancelToken, _cancel.Token).Token;

			Spinner = new NSProgressIndicator
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				Style = NSProgressIndicatorStyle.Spinning
			};
			ContentView.AddSubview(Spinner);

			TextView = new BBLabel(Resources.StrPermissionFromHostMessage)
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				LineBreakMode = NSLineBreakMode.ByWordWrapping,
				PreferredMaxLayoutWidth = (Width - 20) - Spinner.Frame.Width
			};
			ContentView.AddSubview(TextView);

			SetupConstraints();
		}

		public NSProgressIndicator Spinner { get; private set; }
		public BBLabel TextView { get; private set; }
		/// <summary>
		/// Property set to true when the dialog was canceled
		/// </summary>
		public bool Cancelled { get; private set; }

		public SemaphoreSlim AccessGranted { get; private set; }
		public CancellationToken CancelToken { get; private set; }

		private void SetupConstraints()
		{
			var dict = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { Spinner, TextView }, new NSString[] { new NSString("Spinner"), new NSString("TextView") });

			// The text sits 20 points from the left edge, the spinner 10 points after it, and the
			// spinner 20 points from the right edge.
			var spinnerConstraint = NSLayoutConstraint.FromVisualFormat("|-20-[TextView]-10-[Spinner]-20-|", 0, null, dict);
			ContentView.AddConstraints(spinnerConstraint);

			// Offsets the spinner by 20 points from the content view's vertical center.
			var constraint = NSLayoutConstraint.Create(Spinner, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.CenterY, 1, -20);
			ContentView.AddConstraint(constraint);

			LayoutViewBelowTitle(TextView);
			LayoutViewAboveButtons(TextView);
		}

		#region Overrides

		protected override bool HasOkButton
		{
			get { return false; }
		}

		protected override bool HasCancelButton
		{
			get { return true; }
		}

		protected override int Height
		{
			get { return 130; }
		}

		protected override int Width
		{
			get { return 400; }
		}

		public override void CancelPressed()
		{
			Cancelled = true;
			_cancel.Cancel();
		}

		public override void RunModal()
		{
			Spinner.StartAnimation(this);

			Exception cancelledException = null;
			Task.Factory.StartNew(async () => {
				try
				{
					await AccessGranted.WaitAsync(CancelToken);
				}
				catch (Exception ex)
				{
					cancelledException = ex;
				}
				// Taken from the token rather than from the caught exception, so it is true
				// whenever either token was cancelled. A failed wait still falls through to
				// closing the dialog.
				Cancelled = CancelToken.IsCancellationRequested;

				// Close runs on the main thread because the wait continues on a background thread.
				BeginInvokeOnMainThread(() => this.Close());
			});

			base.RunModal();
		}

		#endregion Overrides
	}
}
