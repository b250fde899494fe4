// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextContainer.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSTextContainer : NSObject
	{
		public NSTextContainer () { }
		public NSTextContainer (CGSize size) { ContainerSize = size; }

		public virtual CGSize ContainerSize { get; set; }
		/// <summary>
		/// AppKit starts a new container with this false; this stub starts it true.
		/// </summary>
		public virtual bool WidthTracksTextView { get; set; } = true;
		public virtual NSTextView TextView { get; set; }
	}
}
