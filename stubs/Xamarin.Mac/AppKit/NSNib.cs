// Stand-in for Apple's AppKit (Xamarin.Mac): NSNib.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSNib : NSObject
	{
		public NSNib () : base () { }
		protected NSNib (NSObjectFlag t) : base (t) { }
		protected internal NSNib (IntPtr handle) : base (handle) { }
	}
}
