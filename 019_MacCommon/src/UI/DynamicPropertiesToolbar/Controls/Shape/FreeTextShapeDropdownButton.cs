using System;
using AppKit;
using Mirilix.MacCommon.Properties;
using ElriLio.UIControls;
using Mirilix.Types.Core.Enums;
using CoreGraphics;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Shape
{
	/// <summary>
	/// The dropdown button for free text shapes.
	/// </summary>
	public class FreeTextShapeDropdownButton : ABBStyledDropdownButton<FreeTextShapeDropdownItem>
	{
		/// <summary>
		/// Creates a new free text shape dropdown button.
		/// </summary>
		public FreeTextShapeDropdownButton() : base(new BBStyledDropdownCell())
		{
		}

		/// <summary>
		/// Handles color change events.
		/// Refreshes the menu items.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event.</param>
		protected override void HandleColorChanged(object sender, EventArgs e)
		{
			// The base handler runs first, then the items are rebuilt so the themed icons are
			// drawn for the new appearance.
			base.HandleColorChanged(sender, e);

			ReloadItems(true);
		}

		/// <summary>
		/// Creates a new menu item for the specified dropdown item.
		/// </summary>
		/// <param name="pItem">The item to represent.</param>
		/// <returns>The new menu item.</returns>
		protected override NSMenuItem CreateMenuItem(FreeTextShapeDropdownItem pItem)
		{
			// Icon-only item; the title is left empty.
			return new NSMenuItem
			{
				Title = string.Empty,
				Image = pItem?.Icon?.GetImage() ?? ImageUtilities.GetImage(ResourcesMac.MarkupListDelete)
			};
		}

		/// <summary>
		/// A bit more squishy than the original.
		/// </summary>
		public override CGSize IntrinsicContentSize => new CGSize(50, base.IntrinsicContentSize.Height);
	}
}
