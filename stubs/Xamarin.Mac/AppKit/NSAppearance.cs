// Stand-in for Apple's AppKit (Xamarin.Mac): NSAppearance.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSAppearance : NSObject
	{
		public NSAppearance () : base () { }
		protected NSAppearance (NSObjectFlag t) : base (t) { }
		protected internal NSAppearance (IntPtr handle) : base (handle) { }
	}
}
