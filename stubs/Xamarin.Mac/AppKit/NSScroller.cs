// Stand-in for Apple's AppKit (Xamarin.Mac): NSScroller.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSScroller : NSControl
	{
		public static readonly NSString PreferredStyleChangedNotification = new NSString ("NSPreferredScrollerStyleDidChangeNotification");

		public NSScroller () : base () { }
		public NSScroller (CGRect frameRect) : base (frameRect) { }
		public NSScroller (NSCoder coder) : base (coder) { }
		protected NSScroller (NSObjectFlag t) : base (t) { }
		protected internal NSScroller (IntPtr handle) : base (handle) { }

		/// <summary>No pointing device is attached here, so the scrollers that always show are preferred.</summary>
		public static NSScrollerStyle PreferredScrollerStyle => NSScrollerStyle.Legacy;

		/// <summary>The room a scroller takes: overlay scrollers take none; a legacy one its thickness for the size.</summary>
		public static nfloat GetScrollerWidth (NSControlSize controlSize, NSScrollerStyle scrollerStyle)
		{
			if (scrollerStyle == NSScrollerStyle.Overlay)
				return 0;
			return controlSize == NSControlSize.Small ? 11 : controlSize == NSControlSize.Mini ? 9 : 15;
		}

		public virtual NSScrollerStyle ScrollerStyle { get; set; } = PreferredScrollerStyle;
	}
}
