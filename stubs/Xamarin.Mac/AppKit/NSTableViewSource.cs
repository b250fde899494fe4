// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableViewSource : NSObject
	{
		public NSTableViewSource () : base () { }
		protected NSTableViewSource (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewSource (IntPtr handle) : base (handle) { }
	}
}
