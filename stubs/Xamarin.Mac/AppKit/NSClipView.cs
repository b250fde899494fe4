// Stand-in for Apple's AppKit (Xamarin.Mac): NSClipView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSClipView : NSView
	{
		public NSClipView () : base () { }
		protected NSClipView (NSObjectFlag t) : base (t) { }
		protected internal NSClipView (IntPtr handle) : base (handle) { }
	}
}
