// Stand-in for Apple's AppKit (Xamarin.Mac): INSTextViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSTextViewDelegate
	{
	}
}
