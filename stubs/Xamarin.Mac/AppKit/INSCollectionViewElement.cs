// Stand-in for Apple's AppKit (Xamarin.Mac): INSCollectionViewElement.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSCollectionViewElement
	{
	}
}
