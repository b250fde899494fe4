// Stand-in for Apple's AppKit (Xamarin.Mac): NSMatrix.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSMatrix : NSControl
	{
		public NSMatrix () : base () { }
		protected NSMatrix (NSObjectFlag t) : base (t) { }
		protected internal NSMatrix (IntPtr handle) : base (handle) { }
	}
}
