// Stand-in for Apple's WebKit (Xamarin.Mac): WKWebView.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
	/// <summary>
	/// A web view without a browser engine: loading a request asks the navigation delegate's policy, fetches the
	/// page over HTTP and reports start, finish or failure to the delegate on the main thread; the page is
	/// neither rendered nor scripted, so EvaluateJavaScript answers with an error.
	/// </summary>
	public class WKWebView : NSView
	{
		static readonly HttpClient s_http = new HttpClient();

		public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame)
		{
			Configuration = configuration;
		}

		public WKWebViewConfiguration Configuration { get; }

		public WKNavigationDelegate NavigationDelegate { get; set; }

		public string CustomUserAgent { get; set; }

		public NSUrl Url { get; private set; }

		public string Title { get; private set; }

		public bool IsLoading { get; private set; }

		public WKNavigation LoadRequest(NSUrlRequest request)
		{
			var navigation = new WKNavigation();
			var action = new WKNavigationAction(request);
			var handler = NavigationDelegate;
			if (handler == null)
				Start(request, navigation);
			else
				handler.DecidePolicy(this, action, policy =>
				{
					if (policy == WKNavigationActionPolicy.Allow)
						Start(request, navigation);
				});
			return navigation;
		}

		void Start(NSUrlRequest request, WKNavigation navigation)
		{
			Url = request.Url;
			IsLoading = true;
			NavigationDelegate?.DidStartProvisionalNavigation(this, navigation);
			Task.Run(async () =>
			{
				NSError error = null;
				string html = null;
				try
				{
					// This is always a bodiless GET of the URL, so the request's method, headers
					// and body are dropped, whereas WKWebView sends the request as given.
					using (var message = new HttpRequestMessage(HttpMethod.Get, request.Url.AbsoluteString))
					{
						if (!string.IsNullOrEmpty(CustomUserAgent))
							message.Headers.TryAddWithoutValidation("User-Agent", CustomUserAgent);
						using (var response = await s_http.SendAsync(message))
						{
							html = await response.Content.ReadAsStringAsync();
							// HttpClient follows redirects silently and only the final URL is
							// kept, so DidReceiveServerRedirectForProvisionalNavigation is never
							// called, unlike in WebKit.
							if (response.RequestMessage?.RequestUri != null)
								Url = new NSUrl(response.RequestMessage.RequestUri.AbsoluteUri);
						}
					}
				}
				catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is InvalidOperationException || ex is UriFormatException)
				{
					error = new NSError(NSError.NSUrlErrorDomain, -1004, NSDictionary.FromObjectAndKey(new NSString(ex.Message), NSError.LocalizedDescriptionKey));
				}
				BeginInvokeOnMainThread(() =>
				{
					IsLoading = false;
					if (error != null)
					{
						NavigationDelegate?.DidFailProvisionalNavigation(this, navigation, error);
						return;
					}
					Title = TitleOf(html);
					NavigationDelegate?.DidFinishNavigation(this, navigation);
				});
			});
		}

		static string TitleOf(string html)
		{
			int start = html?.IndexOf("<title>", StringComparison.OrdinalIgnoreCase) ?? -1;
			int end = start < 0 ? -1 : html.IndexOf("</title>", start, StringComparison.OrdinalIgnoreCase);
			return end < 0 ? string.Empty : System.Net.WebUtility.HtmlDecode(html.Substring(start + 7, end - start - 7).Trim());
		}

		public void EvaluateJavaScript(NSString javascript, Action<NSObject, NSError> completionHandler)
		{
			var error = new NSError(new NSString("WKErrorDomain"), 4, NSDictionary.FromObjectAndKey(new NSString("JavaScript cannot run: there is no script engine"), NSError.LocalizedDescriptionKey));
			BeginInvokeOnMainThread(() => completionHandler?.Invoke(null, error));
		}

		public void EvaluateJavaScript(string javascript, Action<NSObject, NSError> completionHandler) => EvaluateJavaScript(new NSString(javascript), completionHandler);

		/// <summary>
		/// Only IsLoading is cleared: the fetch goes on and the delegate still hears how it ended,
		/// whereas WebKit cancels the load.
		/// </summary>
		public void StopLoading() => IsLoading = false;
	}

	public class WKWebViewConfiguration : NSObject
	{
	}

	public class WKNavigation : NSObject
	{
	}

	public class WKNavigationAction : NSObject
	{
		public WKNavigationAction(NSUrlRequest request) { Request = request; }

		public NSUrlRequest Request { get; }
	}

	public class WKNavigationResponse : NSObject
	{
	}

	public enum WKNavigationActionPolicy : long
	{
		Cancel = 0,
		Allow = 1,
	}

	public enum WKNavigationResponsePolicy : long
	{
		Cancel = 0,
		Allow = 1,
	}

	public class WKNavigationDelegate : NSObject
	{
		[Export("webView:decidePolicyForNavigationAction:decisionHandler:")]
		public virtual void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) => decisionHandler(WKNavigationActionPolicy.Allow);

		/// <summary>
		/// This view never asks for a response policy, whereas WebKit calls this method once a
		/// response arrives.
		/// </summary>
		[Export("webView:decidePolicyForNavigationResponse:decisionHandler:")]
		public virtual void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler) => decisionHandler(WKNavigationResponsePolicy.Allow);

		[Export("webView:didStartProvisionalNavigation:")]
		public virtual void DidStartProvisionalNavigation(WKWebView webView, WKNavigation navigation) { }

		[Export("webView:didReceiveServerRedirectForProvisionalNavigation:")]
		public virtual void DidReceiveServerRedirectForProvisionalNavigation(WKWebView webView, WKNavigation navigation) { }

		[Export("webView:didFinishNavigation:")]
		public virtual void DidFinishNavigation(WKWebView webView, WKNavigation navigation) { }

		[Export("webView:didFailNavigation:withError:")]
		public virtual void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error) { }

		[Export("webView:didFailProvisionalNavigation:withError:")]
		public virtual void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error) { }
	}
}
