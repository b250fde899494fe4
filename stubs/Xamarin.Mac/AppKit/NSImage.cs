// Stand-in for Apple's AppKit (Xamarin.Mac): NSImage.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSImage : NSObject
	{
		public NSImage () : base () { }
		protected NSImage (NSObjectFlag t) : base (t) { }
		protected internal NSImage (IntPtr handle) : base (handle) { }
	}
}
