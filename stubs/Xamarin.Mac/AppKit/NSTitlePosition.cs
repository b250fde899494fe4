// Stand-in for Apple's AppKit (Xamarin.Mac): NSTitlePosition.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSTitlePosition : long
	{
		NoTitle = 0,
		AtTop = 2,
	}
}
