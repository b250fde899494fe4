// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageName.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public static class NSImageName
	{
	}
}
