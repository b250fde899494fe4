// Stand-in for Apple's AppKit (Xamarin.Mac): NSStringAttributes.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSStringAttributes
	{
	}
}
