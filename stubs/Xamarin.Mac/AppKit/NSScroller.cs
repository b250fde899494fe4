// Stand-in for Apple's AppKit (Xamarin.Mac): NSScroller.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSScroller : NSControl
	{
		public NSScroller () : base () { }
		protected NSScroller (NSObjectFlag t) : base (t) { }
		protected internal NSScroller (IntPtr handle) : base (handle) { }
	}
}
