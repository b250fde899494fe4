// Stand-in for Apple's AppKit (Xamarin.Mac): NSProgressIndicator.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSProgressIndicator : NSView
	{
		public NSProgressIndicator () : base () { }
		protected NSProgressIndicator (NSObjectFlag t) : base (t) { }
		protected internal NSProgressIndicator (IntPtr handle) : base (handle) { }
	}
}
