// Stand-in for Apple's AppKit (Xamarin.Mac): NSBitmapImageRep.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSBitmapImageRep : NSImageRep
	{
		public NSBitmapImageRep () : base () { }
		protected NSBitmapImageRep (NSObjectFlag t) : base (t) { }
		protected internal NSBitmapImageRep (IntPtr handle) : base (handle) { }
	}
}
