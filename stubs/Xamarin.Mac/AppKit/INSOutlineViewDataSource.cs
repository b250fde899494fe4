// Stand-in for Apple's AppKit (Xamarin.Mac): INSOutlineViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSOutlineViewDataSource
	{
	}
}
