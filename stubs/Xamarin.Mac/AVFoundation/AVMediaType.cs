// Stand-in for Apple's AVFoundation (Xamarin.Mac): AVMediaType.
using Foundation;

namespace AVFoundation
{
	public static class AVMediaType
	{
		public static readonly NSString Video = new NSString("vide");
		public static readonly NSString Audio = new NSString("soun");
	}
}
