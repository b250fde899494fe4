// Stand-in for Apple's AppKit (Xamarin.Mac): NSOutlineViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSOutlineViewDataSource : NSObject
	{
		public NSOutlineViewDataSource () : base () { }
		protected NSOutlineViewDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSOutlineViewDataSource (IntPtr handle) : base (handle) { }
	}
}
