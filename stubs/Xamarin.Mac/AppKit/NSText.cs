// Stand-in for Apple's AppKit (Xamarin.Mac): NSText.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSText : NSView
	{
		public NSText () : base () { }
		protected NSText (NSObjectFlag t) : base (t) { }
		protected internal NSText (IntPtr handle) : base (handle) { }
	}
}
