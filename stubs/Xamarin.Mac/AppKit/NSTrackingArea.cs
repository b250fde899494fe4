// Stand-in for Apple's AppKit (Xamarin.Mac): NSTrackingArea.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A tracking area keeps its rectangle, options, owner and user info.</summary>
	public class NSTrackingArea : NSObject
	{
		public NSTrackingArea () : base () { }
		protected NSTrackingArea (NSObjectFlag t) : base (t) { }
		protected internal NSTrackingArea (IntPtr handle) : base (handle) { }

		public NSTrackingArea (CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo) : base ()
		{
			Rect = rect; Options = options; Owner = owner; UserInfo = userInfo;
		}

		public virtual CGRect Rect { get; private set; }
		public virtual NSTrackingAreaOptions Options { get; private set; }
		public virtual NSObject Owner { get; private set; }
		public virtual NSDictionary UserInfo { get; private set; }
	}
}
