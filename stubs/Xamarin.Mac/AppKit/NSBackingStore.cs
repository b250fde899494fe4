// Stand-in for Apple's AppKit (Xamarin.Mac): NSBackingStore.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSBackingStore : long
	{
		Buffered = 0,
	}
}
