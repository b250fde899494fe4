// Stand-in for Apple's AppKit (Xamarin.Mac): NSScrollView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSScrollView : NSView
	{
		public NSScrollView () : base () { }
		protected NSScrollView (NSObjectFlag t) : base (t) { }
		protected internal NSScrollView (IntPtr handle) : base (handle) { }
	}
}
