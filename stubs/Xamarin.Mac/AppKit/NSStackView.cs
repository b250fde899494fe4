// Stand-in for Apple's AppKit (Xamarin.Mac): NSStackView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSStackView : NSView
	{
		public NSStackView () : base () { }
		protected NSStackView (NSObjectFlag t) : base (t) { }
		protected internal NSStackView (IntPtr handle) : base (handle) { }
	}
}
