// Stand-in for Apple's AppKit (Xamarin.Mac): NSWorkspace.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSWorkspace : NSObject
	{
		public NSWorkspace () : base () { }
		protected NSWorkspace (NSObjectFlag t) : base (t) { }
		protected internal NSWorkspace (IntPtr handle) : base (handle) { }
	}
}
