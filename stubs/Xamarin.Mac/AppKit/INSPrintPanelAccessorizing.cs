// Stand-in for Apple's AppKit (Xamarin.Mac): INSPrintPanelAccessorizing.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSPrintPanelAccessorizing
	{
	}
}
