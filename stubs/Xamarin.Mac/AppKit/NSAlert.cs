// Stand-in for Apple's AppKit (Xamarin.Mac): NSAlert.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSAlert : NSObject
	{
		public NSAlert () : base () { }
		protected NSAlert (NSObjectFlag t) : base (t) { }
		protected internal NSAlert (IntPtr handle) : base (handle) { }
	}
}
