// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableViewDataSource : NSObject
	{
		public NSTableViewDataSource () : base () { }
		protected NSTableViewDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewDataSource (IntPtr handle) : base (handle) { }
	}
}
