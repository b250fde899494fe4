// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintOperation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPrintOperation : NSObject
	{
		public NSPrintOperation () : base () { }
		protected NSPrintOperation (NSObjectFlag t) : base (t) { }
		protected internal NSPrintOperation (IntPtr handle) : base (handle) { }
	}
}
