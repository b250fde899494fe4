// Stand-in for Apple's AppKit (Xamarin.Mac): NSCursor.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSCursor : NSObject
	{
		public NSCursor () : base () { }
		protected NSCursor (NSObjectFlag t) : base (t) { }
		protected internal NSCursor (IntPtr handle) : base (handle) { }
	}
}
