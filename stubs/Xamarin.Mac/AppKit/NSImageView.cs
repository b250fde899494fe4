// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSImageView : NSControl
	{
		public NSImageView () : base () { }
		public NSImageView (CGRect frameRect) : base (frameRect) { }
		public NSImageView (NSCoder coder) : base (coder) { }
		protected NSImageView (NSObjectFlag t) : base (t) { }
		protected internal NSImageView (IntPtr handle) : base (handle) { }

		public static NSImageView FromImage (NSImage image) => new NSImageView { Image = image };

		public virtual NSImage Image { get; set; }
		/// <summary>
		/// Starts at None here, unlike AppKit, whose image views default to ProportionallyDown.
		/// </summary>
		public virtual NSImageScale ImageScaling { get; set; }
		public virtual NSImageAlignment ImageAlignment { get; set; }
		public virtual bool Editable { get; set; }
		public virtual bool Animates { get; set; }

		public override CGSize IntrinsicContentSize => Image?.Size ?? base.IntrinsicContentSize;
	}
}
