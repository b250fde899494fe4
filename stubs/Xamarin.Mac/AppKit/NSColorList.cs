// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorList.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSColorList : NSObject
	{
		public NSColorList () : base () { }
		protected NSColorList (NSObjectFlag t) : base (t) { }
		protected internal NSColorList (IntPtr handle) : base (handle) { }
	}
}
