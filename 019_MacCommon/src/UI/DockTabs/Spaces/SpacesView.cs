/*
 * Nib-backed view registered as SpacesView; both native construction paths call Initialize, which
 * does nothing.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.UI.DockTabs.Spaces
{
	[Register("SpacesView")]
	public class SpacesView : NSView
	{
		public SpacesView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SpacesView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}
