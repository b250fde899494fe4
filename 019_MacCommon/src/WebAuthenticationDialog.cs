/*
 * Web login panel: it loads a URL in a WebView and passes each page title received to the
 * onNavigated function. Unless that function returns Cancel, the login attempt runs through the
 * main-thread invoker, and the panel closes when the attempt succeeds. RunModal pumps a modal
 * session until closing sets the Finished event, which also wakes any thread waiting on it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;
using WebKit;

using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Authenticators;
using MacUIControls;

namespace Mac.Common
{
	public class WebAuthenticationDialog : BBPanel
	{
		#region Private Fields

		private readonly Func<string, BrowserNavigationResult> _onNavigatedFunc;
		private readonly Func<Task<bool>> _AttemptLoginFunc;


		private readonly ManualResetEventSlim _resetEventSlim;
		private readonly NSUrl _url;

		#endregion
		public WebAuthenticationDialog(string pTitle, string url, Func<string, BrowserNavigationResult> onNavigated, Func<Task<bool>> AttemptLogin) : base(pTitle)
		{
			// The UI is built before the request runs, because ExecuteURLRequest uses the WebView
			// that SetupUI creates.
			SetupUI();

			_onNavigatedFunc = onNavigated;
			_AttemptLoginFunc = AttemptLogin;

			_resetEventSlim = new ManualResetEventSlim(false);

			_url = new NSUrl(url);

			ExecuteURLRequest();
		}

		#region Public Properties

		public WebView WebView { get; set; }

		protected override bool HasOkButton => false;

		/// <summary>
		/// Finished exposes the close signal so other code can wait for the dialog to close.
		/// </summary>
		public ManualResetEventSlim Finished => _resetEventSlim;

		#endregion


		#region AWebAuthenticationDialog methods
		/// <summary>
		/// AppKit's modal session is stepped by hand rather than run to completion. This lets the
		/// loop end as soon as Finished is set, even while the session still reports continue.
		/// </summary>
		public override void RunModal()
        {
			var modalSession = NSApplication.SharedApplication.BeginModalSession(this);
			// -1002 is AppKit's "continue" modal response. The loop starts with it so the session
			// runs at least once, and keeps going while it is returned.
			var modalResponse = (NSRunResponse)(-1002);

			while (!Finished.IsSet && (int)modalResponse == -1002)
			{
				modalResponse = (NSRunResponse)Convert.ToInt64(NSApplication.SharedApplication.RunModalSession(modalSession));
				// Between session steps, timers that are due in the default run-loop mode are
				// fired.
				NSRunLoop.Current.LimitDateForMode(NSRunLoop.NSDefaultRunLoopMode);
			}

			NSApplication.SharedApplication.EndModalSession(modalSession);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Setups this instance's UI.
		/// </summary>
		private void SetupUI()
		{
			InitComponents();
			LayoutComponents();
		}

		/// <summary>
		/// Initializes the UI components.
		/// </summary>
		private void InitComponents()
		{
			WebView = new WebView();
			WebView.TranslatesAutoresizingMaskIntoConstraints = false;

			// The WebView is closed together with the panel's window.
			WebView.ShouldCloseWithWindow = true;

			ContentView.AddSubview(WebView);
		}

		/// <summary>
		/// Lays out the UI components.
		/// </summary>
		private void LayoutComponents()
		{
			ConstraintUtilities.ApplyFillConstraint(ContentView, WebView, WebView);
		}

		/// <summary>
		/// Request the specified URL.
		/// </summary>
		public void ExecuteURLRequest()
		{
			WebView.MainFrame.LoadRequest(NSUrlRequest.FromUrl(_url));

			// The handler reacts to each title the main frame receives, so a page that changes its
			// title several times starts several checks.
			WebView.ReceivedTitle += (sender2, e2) =>
			{
				var navigatedResult = _onNavigatedFunc(WebView.MainFrameDocument.Title);

				if (navigatedResult == BrowserNavigationResult.Cancel)
				{
					return;
				}

				// The login attempt is queued to the main thread, because Close after a successful
				// login touches the window.
				Mirilix.Framework.Redline.Factory.GetMainThreadInvoker()
														 .BeginInvoke(async () =>
														 {
															 var result = await _AttemptLoginFunc();

															 if (result)
															 {
																 Close();
															 }
														 });
			};
		}


		/// <summary>
		/// What to do when the dialog closes.
		/// </summary>
		protected override void DialogClosed()
		{
			// Setting the event ends the RunModal loop and releases anything waiting on Finished.
			_resetEventSlim.Set();
		}

		#endregion
	}
}
