using System;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using CoreAnimation;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.SubjectLayer
{
	[Register("LayersDropdownButton")]
	public class LayersDropdownButton : ABBStyledDropdownButton<LayerItem>
	{
		public LayersDropdownButton(IntPtr pIntPtr) : base(pIntPtr)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public LayersDropdownButton(NSCoder pCoder)
			: base(pCoder)
		{
			Initialize();
		}

		/// <summary>
		/// The extra menu item is built once per button and reused each time the menu opens.
		/// </summary>
		void Initialize()
		{
			BuildCreateNewLayerMenuItem();
		}

		public NSMenuItem CreateNewLayerMenuItem => _createNewLayerMenuItem;

		private void BuildCreateNewLayerMenuItem()
		{
			//
			// _createNewLayerMenuItem
			//
			_createNewLayerMenuItem = new NSMenuItem();
			_createNewLayerMenuItem.Title = CoreLocBind.Strings.StrCreateNewLayer;
			_createNewLayerMenuItem.Activated += HandleCreateNewLayerButtonPressed;
		}

		private void HandleCreateNewLayerButtonPressed(object sender, EventArgs e)
		{
			// Clicking "create new layer" would leave it as the selection, so the selection
			// captured when the menu opened is restored.
			if (_cachedSelectedMenuItem != null)
			{
				SelectItem(_cachedSelectedMenuItem);
			}
			_cachedSelectedMenuItem = null;
		}

		protected override NSMenuItem CreateMenuItem(LayerItem pItem)
		{
			return new NSMenuItem
			{
				Title = pItem.LayerNode?.Title ?? CoreLocBind.Strings.StrNone8,
				Enabled = pItem.IsSelectable,
				IndentationLevel = pItem.Level
			};
		}

		public override void WillOpenMenu(NSMenu menu, NSEvent theEvent)
		{
			// Without this, AppKit would enable items again on its own and override the Enabled
			// values set in CreateMenuItem.
			menu.AutoEnablesItems = false;
			base.WillOpenMenu(menu, theEvent);
			// The item is added after the base call, so it follows the layer items that the base
			// class builds.
			AddCreateNewLayerMenuItem(menu);

			// The selection is captured before any click, so HandleCreateNewLayerButtonPressed can
			// restore it.
			_cachedSelectedMenuItem = SelectedItem;
		}

		public override void DidCloseMenu(NSMenu menu, NSEvent theEvent)
		{
			//DidCloseMenu is also triggered by clicking the 'create new layer' item,
			//which results in the dropdown's value normally changing to be the last
			//valid selected item due to SelectItem with a bad value being called.
			//Don't call the base implementation in that case to avoid the undesired
			//side effect.
			if (SelectedItem != _createNewLayerMenuItem)
			{
				base.DidCloseMenu(menu, theEvent);
			}
		}

		private void AddCreateNewLayerMenuItem(NSMenu menu)
		{
			// An NSMenuItem can belong to only one menu. This check stops the separator and item
			// from being added twice when the same menu is opened again.
			if (_createNewLayerMenuItem.Menu == menu)
			{
				//The item has already been added to the menu, do not add it again.
				return;
			}

			menu.AddItem(NSMenuItem.SeparatorItem);
			menu.AddItem(_createNewLayerMenuItem);
		}

		#region Private Fields
		private NSMenuItem _createNewLayerMenuItem;
		private NSMenuItem _cachedSelectedMenuItem;

		#endregion
	}
}
