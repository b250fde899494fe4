// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageRep.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSImageRep : NSObject
	{
		public NSImageRep () : base () { }
		protected NSImageRep (NSObjectFlag t) : base (t) { }
		protected internal NSImageRep (IntPtr handle) : base (handle) { }
	}
}
