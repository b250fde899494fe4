// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbar.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSToolbar : NSObject
	{
		public NSToolbar () : base () { }
		protected NSToolbar (NSObjectFlag t) : base (t) { }
		protected internal NSToolbar (IntPtr handle) : base (handle) { }
	}
}
