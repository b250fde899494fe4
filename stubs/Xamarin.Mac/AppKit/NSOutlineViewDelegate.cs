// Stand-in for Apple's AppKit (Xamarin.Mac): NSOutlineViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSOutlineViewDelegate : NSObject
	{
		public NSOutlineViewDelegate () : base () { }
		protected NSOutlineViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSOutlineViewDelegate (IntPtr handle) : base (handle) { }
	}
}
