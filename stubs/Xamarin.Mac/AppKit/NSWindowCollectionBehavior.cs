// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowCollectionBehavior.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSWindowCollectionBehavior : ulong
	{
		FullScreenAuxiliary = 2,
		FullScreenPrimary = 4,
	}
}
