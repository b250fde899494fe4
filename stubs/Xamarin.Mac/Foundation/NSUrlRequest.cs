// Stand-in for Apple's Foundation (Xamarin.Mac): NSUrlRequest.
namespace Foundation
{
	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest(NSUrl url) { Url = url; }

		public static NSUrlRequest FromUrl(NSUrl url) => new NSUrlRequest(url);

		public NSUrl Url { get; }

		public virtual string HttpMethod => "GET";
	}
}
