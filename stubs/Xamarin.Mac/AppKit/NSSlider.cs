// Stand-in for Apple's AppKit (Xamarin.Mac): NSSlider.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSSlider : NSControl
	{
		public NSSlider () : base () { }
		protected NSSlider (NSObjectFlag t) : base (t) { }
		protected internal NSSlider (IntPtr handle) : base (handle) { }
	}
}
