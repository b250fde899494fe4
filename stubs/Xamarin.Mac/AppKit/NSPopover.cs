// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopover.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPopover : NSResponder
	{
		public NSPopover () : base () { }
		protected NSPopover (NSObjectFlag t) : base (t) { }
		protected internal NSPopover (IntPtr handle) : base (handle) { }
	}
}
