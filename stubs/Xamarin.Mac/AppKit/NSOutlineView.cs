// Stand-in for Apple's AppKit (Xamarin.Mac): NSOutlineView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSOutlineView : NSTableView
	{
		public NSOutlineView () : base () { }
		protected NSOutlineView (NSObjectFlag t) : base (t) { }
		protected internal NSOutlineView (IntPtr handle) : base (handle) { }
	}
}
