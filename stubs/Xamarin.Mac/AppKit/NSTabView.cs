// Stand-in for Apple's AppKit (Xamarin.Mac): NSTabView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTabView : NSView
	{
		public NSTabView () : base () { }
		protected NSTabView (NSObjectFlag t) : base (t) { }
		protected internal NSTabView (IntPtr handle) : base (handle) { }
	}
}
