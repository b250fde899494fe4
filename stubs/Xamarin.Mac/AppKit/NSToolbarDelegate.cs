// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbarDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSToolbarDelegate : NSObject
	{
		public NSToolbarDelegate () : base () { }
		protected NSToolbarDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSToolbarDelegate (IntPtr handle) : base (handle) { }
	}
}
