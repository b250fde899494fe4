/*
 * A collection view with a transparent background: every constructor, whether from a nib, a native
 * handle or code, calls Initialize, which sets one clear background colour.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register ("BBStyledCollectionView")]
	public class BBStyledCollectionView : NSCollectionView
	{
		[Export("initWithCoder:")]
		public BBStyledCollectionView (NSCoder pCoder): base(pCoder)
		{
			Initialize();
		}

		public BBStyledCollectionView (IntPtr pIntptr): base(pIntptr)
		{
			Initialize();
		}

		public BBStyledCollectionView ()
		{
			Initialize();
		}

		private void Initialize()
		{
			this.BackgroundColors = new NSColor[] { NSColor.Clear };
		}
	}
}
