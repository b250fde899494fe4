// Stand-in for Apple's AppKit (Xamarin.Mac): INSPasteboardWriting.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSPasteboardWriting
	{
	}
}
