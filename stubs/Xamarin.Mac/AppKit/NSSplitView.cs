// Stand-in for Apple's AppKit (Xamarin.Mac): NSSplitView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSSplitView : NSView
	{
		public NSSplitView () : base () { }
		protected NSSplitView (NSObjectFlag t) : base (t) { }
		protected internal NSSplitView (IntPtr handle) : base (handle) { }
	}
}
