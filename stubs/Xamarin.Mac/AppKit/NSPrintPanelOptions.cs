// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintPanelOptions.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSPrintPanelOptions : ulong
	{
		ShowsOrientation = 2,
		ShowsPaperSize = 4,
	}
}
