// Stand-in for Apple's AppKit (Xamarin.Mac): NSPasteboard.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPasteboard : NSObject
	{
		public NSPasteboard () : base () { }
		protected NSPasteboard (NSObjectFlag t) : base (t) { }
		protected internal NSPasteboard (IntPtr handle) : base (handle) { }
	}
}
