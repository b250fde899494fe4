// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableRowView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableRowView : NSView
	{
		public NSTableRowView () : base () { }
		protected NSTableRowView (NSObjectFlag t) : base (t) { }
		protected internal NSTableRowView (IntPtr handle) : base (handle) { }
	}
}
