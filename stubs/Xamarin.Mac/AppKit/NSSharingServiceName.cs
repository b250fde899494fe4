// Stand-in for Apple's AppKit (Xamarin.Mac): NSSharingServiceName.
using System;
using Foundation;

namespace AppKit
{
	public static class NSSharingServiceName
	{
		public static NSString ComposeEmail { get; } = new NSString ("com.apple.share.Mail.compose");
	}
}
