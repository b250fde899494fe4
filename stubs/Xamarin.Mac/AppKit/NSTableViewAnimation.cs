// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewAnimation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSTableViewAnimation : ulong
	{
		None = 0,
		Fade = 4,
	}
}
