// Stand-in for Apple's AppKit (Xamarin.Mac): NSSegmentedControl.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSSegmentedControl : NSControl
	{
		public NSSegmentedControl () : base () { }
		protected NSSegmentedControl (NSObjectFlag t) : base (t) { }
		protected internal NSSegmentedControl (IntPtr handle) : base (handle) { }
	}
}
