/*
 * Bridges WKWebView navigation events to an INavigationListener. When a navigation starts or
 * finishes, it runs a script that reads hidden login fields from the page. A non-blank id token
 * goes to OnLogin; otherwise the listener's OnNavigating or OnNavigated is called. Navigations to
 * URLs that do not start with http are cancelled.
 */
using System;
using Foundation;
using WebKit;

namespace Mac.Common
{
	public class NavigationDelegate : WKNavigationDelegate
	{
		/// <summary>
		/// Collects the values of input elements named id_token, code and expires_in, keeping the
		/// last of each. It returns them as a three-item array, with an empty string for any that
		/// is missing.
		/// </summary>
		private const string JsExtractIdToken = @"var inputs = document.getElementsByTagName(""input"");var idToken;var code;var expires_in;for (var x = 0; x < inputs.length; x++){     var name = inputs[x].getAttribute(""name"");     if (name != null && name == ""id_token"")     {          idToken = inputs[x].getAttribute(""value"");     }     if (name != null && name == ""code"")     {          code = inputs[x].getAttribute(""value"");     }     if (name != null && name == ""expires_in"")     {          expires_in = inputs[x].getAttribute(""value"");     }}[idToken == null ? """" : idToken.toString(), code == null ? """" : code.toString(), expires_in == null ? """" : expires_in.toString()]";

		private INavigationListener _listener;

		public NavigationDelegate(INavigationListener dispatcher)
		{
			_listener = dispatcher;
		}

		public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
		{
			webView.EvaluateJavaScript(new NSString(JsExtractIdToken), (result, error) => 
			{
				ParseResult(result, error, webView, _listener.OnNavigated);
			});
		}

		public override void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
		{ }

		public override void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error)
		{ }

		public override void DidStartProvisionalNavigation(WKWebView webView, WKNavigation navigation)
		{
			webView.EvaluateJavaScript(new NSString(JsExtractIdToken), (result, error) => 
			{
				ParseResult(result, error, webView, _listener.OnNavigating);
			});
		}

		public override void DidReceiveServerRedirectForProvisionalNavigation(WKWebView webView, WKNavigation navigation)
		{ }


		public override void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler)
		{
			decisionHandler(WKNavigationResponsePolicy.Allow);
		}

		public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
		{
			if (!navigationAction.Request.Url.ToString().StartsWith("http", StringComparison.OrdinalIgnoreCase))
			{
				decisionHandler(WKNavigationActionPolicy.Cancel);
			}
			else
			{
				decisionHandler(WKNavigationActionPolicy.Allow);
			}
		}

		private void ParseResult(NSObject result, NSError error, WKWebView webView, Action<WKWebView> navFunc)
		{
			// A null script result means no listener call, not even the navigation callback.
			if (result != null)
			{
				TimeSpan? expiresIn = null;
				var array = (NSMutableArray)result;
				var idToken = array.GetItem<NSObject>(0).ToString();
				var code = array.GetItem<NSObject>(1).ToString();
				var expiresInStr = array.GetItem<NSObject>(2).ToString();
				double expiresInInt;
				// expires_in is read as seconds, so "3600" gives one hour; blank or unparsable
				// text leaves it null.
				if (!String.IsNullOrWhiteSpace(expiresInStr) && Double.TryParse(expiresInStr, out expiresInInt))
				{
					expiresIn = TimeSpan.FromSeconds(expiresInInt);
				}
				// A token takes priority over navigation handling, so a page that carries one
				// reports a login instead of a navigation.
				if (!String.IsNullOrWhiteSpace(idToken))
				{
					_listener.OnLogin(idToken, code, expiresIn, webView.Url);
				}
				else if(navFunc != null)
				{
					navFunc(webView);
				}
			}
		}
	}
}
