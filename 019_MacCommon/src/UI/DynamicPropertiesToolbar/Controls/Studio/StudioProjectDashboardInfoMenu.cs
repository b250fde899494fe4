/*
 * A flyout menu that serves as its own NSMenu and delegate and holds two items, Sync and Project
 * Settings, each bound to a command path on the component's source object. Each BuildMenu call
 * first runs ClearMenu, which disposes earlier bindings, removes the items and clears the
 * delegate, and then builds both items again. Dispose runs the same cleanup.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Localization;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Flyout;
using PlatformCommon;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Studio
{
	public class StudioProjectDashboardInfoMenu : NSMenu, IFlyoutMenu, INSMenuDelegate
	{
		private static readonly IThemedIcon PROJECT_SETTINGS_ICON = new VectorThemedIcon("Resources/Misc/preferences<theme>.svg");
		private static readonly IThemedIcon SYNC_ICON = new VectorThemedIcon(@"Resources/Studio/studio_sync<theme>.svg");

		private readonly StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent _component;
		private readonly List<Binding> _bindings;

		public StudioProjectDashboardInfoMenu(StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent pFlyoutComponent)
		{
			_component = pFlyoutComponent;
			_bindings = new List<Binding>();
		}

		/// <summary>
		/// The flyout interface asks for an NSMenu, and this object is that menu.
		/// </summary>
		public NSMenu Menu => this;

		public void BuildMenu()
		{
			// Clearing first stops repeated builds from duplicating items or keeping stale command
			// bindings.
			ClearMenu();
			Delegate = this;
			var syncItem = new NSMenuItem();
			syncItem.Image = SYNC_ICON.GetImage();
			syncItem.Title = CoreLocBind.Strings.StrSync;
			_bindings.Add(syncItem.BindToCommand(_component.SourceObject, _component.SyncCommandPath));
			AddItem(syncItem);

			var projectSettingsItem = new NSMenuItem();
			projectSettingsItem.Image = PROJECT_SETTINGS_ICON.GetImage();
			projectSettingsItem.Title = CoreLocBind.Strings.StrProjectSettings;
			_bindings.Add(projectSettingsItem.BindToCommand(_component.SourceObject, _component.ProjectSettingsCommandPath));
			AddItem(projectSettingsItem);
		}

		public void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
		{
		}

		/// <summary>
		/// When disposing, the command bindings are released before the native menu is torn down.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ClearMenu();
			}
			base.Dispose(disposing);
		}

		private void ClearMenu()
		{
			_bindings.ForEach(binding =>
			{
				binding.Dispose();
			});
			_bindings.Clear();
			RemoveAllItems();
			// Set back to this object by the next BuildMenu.
			Delegate = null;
		}
	}
}
