// Stand-in for Apple's AppKit (Xamarin.Mac): NSViewLayerContentsRedrawPolicy.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSViewLayerContentsRedrawPolicy : long
	{
		DuringViewResize = 0,
		OnSetNeedsDisplay = 1,
	}
}
