// Stand-in for Apple's AppKit (Xamarin.Mac): NSTrackingAreaOptions.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// These values differ from AppKit's, so raw option numbers don't carry across.
	/// </summary>
	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		ActiveAlways = 2,
		ActiveInActiveApp = 4,
		ActiveInKeyWindow = 8,
		CursorUpdate = 16,
		InVisibleRect = 32,
		MouseEnteredAndExited = 64,
		MouseMoved = 128,
	}
}
