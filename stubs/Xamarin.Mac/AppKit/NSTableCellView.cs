// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableCellView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableCellView : NSView
	{
		public NSTableCellView () : base () { }
		protected NSTableCellView (NSObjectFlag t) : base (t) { }
		protected internal NSTableCellView (IntPtr handle) : base (handle) { }
	}
}
