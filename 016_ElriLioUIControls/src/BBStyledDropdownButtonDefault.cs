/*
 * A dropdown button for items of any type: each item becomes a menu item titled with its ToString
 * text. Every constructor forwards its cell or style to the generic base and then calls an empty
 * Initialize.
 */
namespace ElriLio.UIControls
{
	using System;
	using AppKit;
	using Foundation;
	using Xamarin.Forms.Mac;
	using CoreGraphics;
	using CoreAnimation;

	[Register ("BBStyledDropdownButtonDefault")]
	public class BBStyledDropdownButtonDefault : ABBStyledDropdownButton<object>
	{
		public BBStyledDropdownButtonDefault() : base(new BBStyledDropdownCell())
		{
			Initialize ();
		}

		public BBStyledDropdownButtonDefault(IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		public BBStyledDropdownButtonDefault(IDropdownButtonStyle pDropdownStyle, BBStyledDropdownCell pDropdownCell) : base(pDropdownStyle, pDropdownCell)
		{
			Initialize ();
		}

		public BBStyledDropdownButtonDefault (BBStyledDropdownCell pDropdownCell) : base (pDropdownCell)
		{
			Initialize ();
		}

	    [Export ("initWithCoder:")]
		public BBStyledDropdownButtonDefault(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		protected override NSMenuItem CreateMenuItem(object pItem)
		{
			// The item's ToString result is the only text shown, so item types need a readable
			// override.
			return new NSMenuItem (pItem.ToString());
		}
	}
}
