// Stand-in for Apple's AppKit (Xamarin.Mac): NSDocumentController.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSDocumentController : NSObject
	{
		public NSDocumentController () : base () { }
		protected NSDocumentController (NSObjectFlag t) : base (t) { }
		protected internal NSDocumentController (IntPtr handle) : base (handle) { }
	}
}
