// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableView : NSControl
	{
		public NSTableView () : base () { }
		protected NSTableView (NSObjectFlag t) : base (t) { }
		protected internal NSTableView (IntPtr handle) : base (handle) { }
	}
}
