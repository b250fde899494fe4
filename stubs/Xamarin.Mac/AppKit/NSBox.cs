// Stand-in for Apple's AppKit (Xamarin.Mac): NSBox.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSBox : NSView
	{
		public NSBox () : base () { }
		protected NSBox (NSObjectFlag t) : base (t) { }
		protected internal NSBox (IntPtr handle) : base (handle) { }
	}
}
