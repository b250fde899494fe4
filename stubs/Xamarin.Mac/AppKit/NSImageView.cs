// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSImageView : NSControl
	{
		public NSImageView () : base () { }
		protected NSImageView (NSObjectFlag t) : base (t) { }
		protected internal NSImageView (IntPtr handle) : base (handle) { }
	}
}
