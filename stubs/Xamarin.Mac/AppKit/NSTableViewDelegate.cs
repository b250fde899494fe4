// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableViewDelegate : NSObject
	{
		public NSTableViewDelegate () : base () { }
		protected NSTableViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewDelegate (IntPtr handle) : base (handle) { }
	}
}
