// Stand-in for Apple's AppKit (Xamarin.Mac): NSArrayController.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSArrayController : NSObject
	{
		public NSArrayController () : base () { }
		protected NSArrayController (NSObjectFlag t) : base (t) { }
		protected internal NSArrayController (IntPtr handle) : base (handle) { }
	}
}
