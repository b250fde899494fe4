// Stand-in for Apple's AppKit (Xamarin.Mac): NSMutableParagraphStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSMutableParagraphStyle : NSParagraphStyle
	{
		public NSMutableParagraphStyle () : base () { }
		protected NSMutableParagraphStyle (NSObjectFlag t) : base (t) { }
		protected internal NSMutableParagraphStyle (IntPtr handle) : base (handle) { }
	}
}
