// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewSelectionHighlightStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSTableViewSelectionHighlightStyle : long
	{
		None = 0,
	}
}
