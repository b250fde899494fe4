// Stand-in for Apple's WebKit (Xamarin.Mac): the legacy WebView with its WebFrame and DOMDocument.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
	/// <summary>A web view without a browser engine: its main frame fetches the page over HTTP, and when the page
	/// has arrived its title is set on the main frame's document and ReceivedTitle is raised on the main thread.</summary>
	public class WebView : NSView
	{
		public WebView() { MainFrame = new WebFrame(this); }

		public WebView(CGRect frame, string frameName, string groupName) : base(frame) { MainFrame = new WebFrame(this); }

		public WebFrame MainFrame { get; }

		public DOMDocument MainFrameDocument => MainFrame.DomDocument;

		public string MainFrameUrl => MainFrame.Url?.AbsoluteString;

		public bool ShouldCloseWithWindow { get; set; }

		public string CustomUserAgent { get; set; }

		public event EventHandler<WebFrameTitleEventArgs> ReceivedTitle;

		internal void RaiseReceivedTitle(WebFrame frame, string title) => ReceivedTitle?.Invoke(this, new WebFrameTitleEventArgs(title, frame));
	}

	public class WebFrame : NSObject
	{
		static readonly HttpClient s_http = new HttpClient();
		readonly WebView m_view;

		internal WebFrame(WebView view)
		{
			m_view = view;
			DomDocument = new DOMDocument();
		}

		public WebView WebView => m_view;

		public DOMDocument DomDocument { get; }

		public NSUrl Url { get; private set; }

		public void LoadRequest(NSUrlRequest request)
		{
			Url = request.Url;
			Task.Run(async () =>
			{
				string html;
				try
				{
					html = await s_http.GetStringAsync(request.Url.AbsoluteString);
				}
				catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is InvalidOperationException || ex is UriFormatException)
				{
					Console.Error.WriteLine("The page " + request.Url + " could not be loaded: " + ex.Message);
					return;
				}
				int start = html.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
				int end = start < 0 ? -1 : html.IndexOf("</title>", start, StringComparison.OrdinalIgnoreCase);
				string title = end < 0 ? string.Empty : System.Net.WebUtility.HtmlDecode(html.Substring(start + 7, end - start - 7).Trim());
				BeginInvokeOnMainThread(() =>
				{
					DomDocument.Title = title;
					m_view.RaiseReceivedTitle(this, title);
				});
			});
		}
	}

	public class DOMDocument : NSObject
	{
		public string Title { get; set; }
	}

	public class WebFrameTitleEventArgs : EventArgs
	{
		public WebFrameTitleEventArgs(string title, WebFrame forFrame)
		{
			Title = title;
			ForFrame = forFrame;
		}

		public string Title { get; }

		public WebFrame ForFrame { get; }
	}
}
