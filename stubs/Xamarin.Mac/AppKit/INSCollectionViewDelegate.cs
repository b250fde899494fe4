// Stand-in for Apple's AppKit (Xamarin.Mac): INSCollectionViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSCollectionViewDelegate
	{
	}
}
