// Stand-in for Apple's AppKit (Xamarin.Mac): NSBezierPath.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSBezierPath : NSObject
	{
		public NSBezierPath () : base () { }
		protected NSBezierPath (NSObjectFlag t) : base (t) { }
		protected internal NSBezierPath (IntPtr handle) : base (handle) { }
	}
}
