using System;
using System.Collections.Generic;
using AppKit;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Studio
{
	/// <summary>
	/// Flyout menu for chip click
	/// </summary>
	public class StudioProjectDrawingVersionsMenu : NSMenu, Flyout.IFlyoutMenu, INSMenuDelegate
	{
		private readonly StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent _component;
		private readonly List<Binding> _bindings;


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="pComponent"></param>
		public StudioProjectDrawingVersionsMenu(StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent pComponent)
		{
			_component = pComponent;
			_bindings = new List<Binding>();
		}

		/// <summary>
		/// The <see cref="NSMenu"/> to show in the flyout menu.
		/// </summary>
		public NSMenu Menu => this;

		/// <summary>
		/// Creates the menu to show in the flyout
		/// </summary>
		public void BuildMenu()
		{
			// Drops the previous items, their command bindings and the delegate first, so a
			// rebuild never keeps stale versions or bindings.
			ClearMenu();
			this.Delegate = this;
			// Called before the loop, which then reads DrawingVersions for the items.
			_component.GetCurrentVersion();

			// Each version becomes one item whose Tag holds the version number; the Tag is what
			// the open-version command is bound to as its parameter.
			foreach (int v in _component.DrawingVersions)
			{
				var newMenuItem = new NSMenuItem();
				newMenuItem.Tag = v;
				newMenuItem.Title = _component.GetDisplayString(v);
				// Each binding is kept so ClearMenu can dispose it; a binding that is not kept
				// would outlive the menu item it was made for.
				_bindings.Add(newMenuItem.BindToCommand(_component.SourceObject, _component.OpenVersionCommandPath, "Tag", newMenuItem));
				AddItem(newMenuItem);
			}
		}

		/// <summary>
		/// Called whenever an item is highlighted; nothing is done here.
		/// </summary>
		/// <param name="menu">The menu that highlighted the item.</param>
		/// <param name="item">The item that was highlighted.</param>
		public void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
		{
		}

		/// <summary>
		/// Performs app-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// When disposing, disposes the item bindings and detaches the delegate before the
			// native menu is released.
			if (disposing)
			{
				ClearMenu();
			}
			base.Dispose(disposing);
		}

		private void ClearMenu()
		{
			// Dispose of all of the menu item bindings.
			_bindings.ForEach(binding => binding.Dispose());
			_bindings.Clear();

			RemoveAllItems();

			// Detaches the delegate; BuildMenu sets it again on the next build.
			this.Delegate = null;
		}
	}
}
