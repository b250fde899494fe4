// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageName.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>Names of system images (none of whose art is had here).</summary>
	public static class NSImageName
	{
		public static NSString AddTemplate { get; } = new NSString ("NSAddTemplate");
		public static NSString RemoveTemplate { get; } = new NSString ("NSRemoveTemplate");
	}
}
