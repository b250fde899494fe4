// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableColumn.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableColumn : NSObject
	{
		public NSTableColumn () : base () { }
		protected NSTableColumn (NSObjectFlag t) : base (t) { }
		protected internal NSTableColumn (IntPtr handle) : base (handle) { }
	}
}
