// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableHeaderView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableHeaderView : NSView
	{
		public NSTableHeaderView () : base () { }
		protected NSTableHeaderView (NSObjectFlag t) : base (t) { }
		protected internal NSTableHeaderView (IntPtr handle) : base (handle) { }
	}
}
