/*
 * Shows a web login page in a panel and reports the outcome to the caller. The web view's
 * NavigationDelegate calls back into OnNavigating, OnNavigated and OnLogin. OnNavigated moves to
 * the main thread and may start an asynchronous login attempt, while OnLogin passes the extracted
 * tokens to the loggedIn callback. On success, either path sets IsLoggedIn and closes the panel,
 * and DialogClosed then signals Finished so any code waiting on it can continue.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using CoreGraphics;
using Foundation;
using MacUIControls;
using WebKit;

namespace Mac.Common
{
	public class BBAuthenticationDialog : BBPanel, INavigationListener
	{
		private Func<string, BrowserNavigationResult> _onNavigatedFunc;
		private Func<string, BrowserNavigationResult> _onNavigatingFunc;
		private Func<Uri, Task<bool>> _attemptLoginFunc;
		private Action<string, string, TimeSpan?, Uri> _loggedIn;
		private ManualResetEventSlim _resetEventSlim;
		private NSUrl _url;
		private bool _isLoggedIn;
		private string _userAgent;

		public BBAuthenticationDialog(string pTitle, string url, Func<string> getBrowserDialogTitle, Func<string, BrowserNavigationResult> onNavigated,
			Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> AttemptLogin, Action<string, string, TimeSpan?, Uri> loggedIn,
			string userAgent) :
			base(pTitle)
		{
			// Stored before SetupUI because InitComponents reads it to set the custom user agent.
			_userAgent = userAgent;
			SetupUI();
			_onNavigatedFunc = onNavigated;
			_onNavigatingFunc = onNavigating;
			_attemptLoginFunc = AttemptLogin;
			_loggedIn = loggedIn;
			_isLoggedIn = false;
			_resetEventSlim = new ManualResetEventSlim(false);
			// With no title callback, the title is set to null.
			TitleField.StringValue = getBrowserDialogTitle?.Invoke();
			_url = new NSUrl(url);
			// Runs last because it needs both _url and the web view that SetupUI builds.
			ExecuteURLRequest();
		}

		public WKWebView WebView { get; set; }

		public bool IsLoggedIn => _isLoggedIn;

		protected override bool HasOkButton => false;

		/// <summary>
		/// Stays unset until the panel closes, so callers can wait on it for the dialog to finish.
		/// </summary>
		public ManualResetEventSlim Finished => _resetEventSlim;

		private void SetupUI()
		{
			InitComponents();
			LayoutComponents();
		}

		private void InitComponents()
		{
			var configuration = new WKWebViewConfiguration();
			WebView = new WKWebView(new CGRect(0.0f, 0.0f, Frame.Height, Frame.Width), configuration);
			if (!String.IsNullOrWhiteSpace(_userAgent))
			{
				WebView.CustomUserAgent = _userAgent;
			}
			WebView.NavigationDelegate = new NavigationDelegate(this);
			ContentView.AddSubview(WebView);
		}

		private void LayoutComponents()
		{
			ConstraintUtilities.ApplyFillConstraint(ContentView, WebView, WebView);
		}

		public void ExecuteURLRequest()
		{
			WebView.LoadRequest(NSUrlRequest.FromUrl(_url));
		}

		public void OnNavigated(WKWebView webView)
		{
			// The title and URL are read now and handled later on the main thread, where the
			// callbacks and Close run.
			Redline.Factory.GetMainThreadInvoker().BeginInvoke(new Action(() => HandleOnNavigated(webView.Title, webView.Url)));
		}

		private void HandleOnNavigated(string title, Uri url)
		{
			// The result is null when no callback is set, which is neither Default nor Close, so
			// it falls through to the login attempt; Close also reaches that attempt after closing
			// the panel.
			BrowserNavigationResult? result = _onNavigatedFunc?.Invoke(title);
			if (result == BrowserNavigationResult.Default) return;
			if (result == BrowserNavigationResult.Close)
			{
				Close();
			}
			Task.Run(async () =>
			{
				// This runs on a pool thread, so a successful attempt closes the panel through the
				// main thread.
				if (await _attemptLoginFunc?.Invoke(url))
				{
					_isLoggedIn = true;
					BeginInvokeOnMainThread(() => base.Close());
				}
			});
		}

		public void OnNavigating(WKWebView webView)
		{
			if (String.IsNullOrEmpty(webView.Url?.ToString()))
			{
				return;
			}
			_onNavigatingFunc?.Invoke(webView.Url.ToString());
		}

		public void OnLogin(string idToken, string code, TimeSpan? expiresIn, Uri url)
		{
			if (_loggedIn == null)
			{
				return;
			}
			_loggedIn(idToken, code, expiresIn, url);
			_isLoggedIn = true;
			Close();
		}

		protected override void DialogClosed()
		{
			_resetEventSlim.Set();
		}
	}
}
