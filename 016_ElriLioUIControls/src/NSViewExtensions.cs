/*
 * View helpers: one adds an enter-and-exit tracking area that follows the visible rect, the other
 * tests whether the current pointer lies within the view's bounds.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
	public static class NSViewExtensions
	{
		public static NSTrackingArea AddTrackingArea(this NSView view)
		{
			var trackingAreaOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.ActiveInActiveApp;

			// With InVisibleRect the empty rect is ignored and the area tracks the view's visible
			// rect.
			var trackingArea = new NSTrackingArea (CGRect.Empty, trackingAreaOptions, view, null);

			view.AddTrackingArea (trackingArea);

			return trackingArea;
		}

		public static bool IsMouseInside(this NSView view)
		{
			CGPoint? mouseLocation = view.Window?.MouseLocationOutsideOfEventStream;

			// A view without a window counts the mouse as outside.
			if (null == mouseLocation)
			{
				return false;
			}

			// A null view converts from window coordinates into this view's coordinates.
			mouseLocation = view.ConvertPointFromView(mouseLocation.Value, null);
			return view.IsMouseInRect(mouseLocation.Value, view.Bounds);
		}
	}
}
