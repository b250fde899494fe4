// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorWell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSColorWell : NSControl
	{
		public NSColorWell () : base () { }
		protected NSColorWell (NSObjectFlag t) : base (t) { }
		protected internal NSColorWell (IntPtr handle) : base (handle) { }
	}
}
