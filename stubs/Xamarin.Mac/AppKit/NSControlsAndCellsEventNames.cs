// Stand-in for Apple's AppKit (Xamarin.Mac): NSControlsAndCellsEventNames.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public static class NSControlsAndCellsEventNames
	{
	}
}
