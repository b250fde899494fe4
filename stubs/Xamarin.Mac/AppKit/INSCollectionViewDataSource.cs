// Stand-in for Apple's AppKit (Xamarin.Mac): INSCollectionViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSCollectionViewDataSource
	{
	}
}
