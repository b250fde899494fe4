/*
 * Dropdown of hatch patterns whose menu ends with an Import entry. Opening the menu appends the
 * entry once and remembers the current selection; choosing Import restores that selection, runs
 * the hatch set import prompt, and on success reloads patterns from DataSource into ItemsSource on
 * the main thread. Colour changes reload the patterns the same way.
 */
using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using CoreGraphics;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
	public class HatchPatternDropdownButton : ABBStyledDropdownButton<HatchPatternItem>
	{
		private const int INTRINSIC_ADJ = 40;
		private CGSize _intrinsicSize;
		private NSMenuItem _importHatchPatternItem;
		
		/// <summary>
		/// Selection captured when the menu opens, so choosing Import can put back the item shown
		/// before.
		/// </summary>
		private NSMenuItem _cachedSelectedMenuItem;

		public HatchPatternDropdownButton() : base(new HatchPatternDropdownButtonCell())
		{
			Initialize();
		}
		
		public override CGSize IntrinsicContentSize
		{
			get { return _intrinsicSize;  }
		}

		/// <summary>
		/// Must be set before a colour change or a successful import, since both call
		/// LoadHatchPatterns on it.
		/// </summary>
		public HatchPatternDropdownDataSource DataSource { get; set;  }
		
		private void Initialize()
		{
			// Intrinsic width is the base width minus 40, computed once here, e.g. 120 becomes 80;
			// the height is unchanged.
			_intrinsicSize = new CGSize(base.IntrinsicContentSize.Width - INTRINSIC_ADJ, base.IntrinsicContentSize.Height);
			BuildImportHatchPatternItem();
		}

		private void BuildImportHatchPatternItem()
		{
			_importHatchPatternItem = new NSMenuItem(){Title = Resources.StrImportEllipsis};
			_importHatchPatternItem.Activated += HandleImportHatchPatternButtonPressed;
		}

		private void HandleImportHatchPatternButtonPressed(object sender, EventArgs e)
		{
			if (_cachedSelectedMenuItem != null)
			{
				SelectItem(_cachedSelectedMenuItem);
			}
			_cachedSelectedMenuItem = null;
			Application.AApplicationMac.Core.HatchSetManager.Importer.PromptForImport(() =>
			{
				HatchSetImporter.NotifySuccess();
				DataSource.LoadHatchPatterns((dataSource) =>
				{
					InvokeOnMainThread(() => ItemsSource = dataSource.HatchPatterns);
				});
			}, HatchSetImporter.NotifyFailure);
		}

		public override void WillOpenMenu(NSMenu menu, NSEvent theEvent)
		{
			base.WillOpenMenu(menu, theEvent);
			AddCreateNewLayerMenuItem(menu);
			_cachedSelectedMenuItem = SelectedItem;
		}

		public override void DidCloseMenu(NSMenu menu, NSEvent theEvent)
		{
			// Base close handling is skipped when the Import entry is the selection, leaving that
			// case to the import handler.
			if (SelectedItem != _importHatchPatternItem)
			{
			   base.DidCloseMenu(menu, theEvent);
			}
		}

		private void AddCreateNewLayerMenuItem(NSMenu menu)
		{
			// The same item object is reused, so checking its Menu keeps repeated openings from
			// adding a second separator and Import entry.
			if (_importHatchPatternItem.Menu == menu)
			{
				return;
			}
			menu.AddItem(NSMenuItem.SeparatorItem);
			menu.AddItem(_importHatchPatternItem);
		}

		protected override void HandleColorChanged(object sender, EventArgs e)
		{
			base.HandleColorChanged(sender, e);
			DataSource.LoadHatchPatterns((dataSource) =>
			{
				InvokeOnMainThread(() => ItemsSource = dataSource.HatchPatterns);
			});
		}

		protected override NSMenuItem CreateMenuItem(HatchPatternItem pItem)
		{
			var image = (pItem.Preview as BBImageMac)?.ToNSImage();
			// The title falls back to Description when Name is null; an image is set only when
			// Preview is a BBImageMac that converts.
			var item = new NSMenuItem { Title = pItem.Name ?? pItem.Description };
			if(image != null)
			  item.Image = image;
			return item;
		}
	}
}
