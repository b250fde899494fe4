// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingItemEnumerationOptions.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSDraggingItemEnumerationOptions : ulong
	{
		ClearNonenumeratedImages = 2,
		Concurrent = 4,
	}
}
