using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	/// <summary>
	/// Root view type of the colour picker nib; it adds no behaviour of its own.
	/// </summary>
	[Register ("BBStyledColorPickerView")]
	public class BBStyledColorPickerView : NSView
	{
		public BBStyledColorPickerView (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public BBStyledColorPickerView (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		private void Initialize()
		{
		}
	}
}
