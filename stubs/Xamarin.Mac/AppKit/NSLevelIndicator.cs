// Stand-in for Apple's AppKit (Xamarin.Mac): NSLevelIndicator.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSLevelIndicator : NSControl
	{
		public NSLevelIndicator () : base () { }
		protected NSLevelIndicator (NSObjectFlag t) : base (t) { }
		protected internal NSLevelIndicator (IntPtr handle) : base (handle) { }
	}
}
