// Stand-in for Apple's AppKit (Xamarin.Mac): INSOutlineViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSOutlineViewDelegate
	{
	}
}
