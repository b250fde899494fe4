/*
 * Dropdown button that lists sequence styles and is registered by name for Interface Builder. The
 * parameterless constructor supplies a new styled dropdown cell, and each menu item's title comes
 * from the style's UI string.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using Mirilix.Types.Core;
using Foundation;

namespace Mac.Common
{
	[Register(nameof(SequenceStyleDropdownButton))]
	public class SequenceStyleDropdownButton : ABBStyledDropdownButton<SequenceStyle>
	{
		public SequenceStyleDropdownButton() : base(new BBStyledDropdownCell())
		{ }

		[Export ("initWithCoder:")]
		public SequenceStyleDropdownButton(NSCoder pCoder) : base(pCoder)
		{ }

		public SequenceStyleDropdownButton(IntPtr pIntPtr) : base(pIntPtr)
		{ }

		protected override NSMenuItem CreateMenuItem(SequenceStyle pItem)
		{
			return new NSMenuItem(pItem.ToUIString());
		}
	}
}
