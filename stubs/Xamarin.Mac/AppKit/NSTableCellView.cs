// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableCellView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableCellView : NSView
	{
		public NSTableCellView () : base () { }
		public NSTableCellView (CGRect frameRect) : base (frameRect) { }
		public NSTableCellView (NSCoder coder) : base (coder) { }
		protected NSTableCellView (NSObjectFlag t) : base (t) { }
		protected internal NSTableCellView (IntPtr handle) : base (handle) { }

		public virtual NSTextField TextField { get; set; }
		public virtual NSImageView ImageView { get; set; }
		public virtual NSObject ObjectValue { get; set; }
		/// <summary>
		/// Stored only; AppKit's cell view also passes it to its subviews.
		/// </summary>
		public virtual NSBackgroundStyle BackgroundStyle { get; set; }
	}
}
