/*
 * A layer view that serves as the root view of each colour swatch item; it adds no behaviour, and
 * its Initialize hook is empty.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register ("BBStyledColorItemView")]
	public class BBStyledColorItemView : NSView 
	{
		public BBStyledColorItemView (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public BBStyledColorItemView (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		private void Initialize()
		{
		}
	}
}
