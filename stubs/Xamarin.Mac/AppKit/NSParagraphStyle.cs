// Stand-in for Apple's AppKit (Xamarin.Mac): NSParagraphStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSParagraphStyle : NSObject
	{
		public NSParagraphStyle () : base () { }
		protected NSParagraphStyle (NSObjectFlag t) : base (t) { }
		protected internal NSParagraphStyle (IntPtr handle) : base (handle) { }

		/// <summary>
		/// Settable here; AppKit sets these only on NSMutableParagraphStyle.
		/// </summary>
		public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
		public virtual NSLineBreakMode LineBreakMode { get; set; } = NSLineBreakMode.ByWordWrapping;

		public override NSObject MutableCopy ()
		{
			return new NSMutableParagraphStyle {
				Alignment = Alignment, LineBreakMode = LineBreakMode,
			};
		}
	}
}
