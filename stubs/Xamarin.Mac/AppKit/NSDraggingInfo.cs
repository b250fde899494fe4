// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingInfo.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface NSDraggingInfo
	{
	}
}
