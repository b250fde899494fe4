// Stand-in for Apple's AppKit (Xamarin.Mac): NSPasteboardReading.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface NSPasteboardReading
	{
	}
}
