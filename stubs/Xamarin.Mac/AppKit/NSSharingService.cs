// Stand-in for Apple's AppKit (Xamarin.Mac): NSSharingService.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSSharingService : NSObject
	{
		public NSSharingService () : base () { }
		protected NSSharingService (NSObjectFlag t) : base (t) { }
		protected internal NSSharingService (IntPtr handle) : base (handle) { }
	}
}
