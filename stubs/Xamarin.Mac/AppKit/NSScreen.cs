// Stand-in for Apple's AppKit (Xamarin.Mac): NSScreen.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSScreen : NSObject
	{
		public NSScreen () : base () { }
		protected NSScreen (NSObjectFlag t) : base (t) { }
		protected internal NSScreen (IntPtr handle) : base (handle) { }
	}
}
