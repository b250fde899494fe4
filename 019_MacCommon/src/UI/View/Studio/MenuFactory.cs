/*
 * Turns menu item view models into AppKit menus. Create handles general menus: null entries become
 * separators, hidden items are skipped, and submenus are built right away by running each
 * SubmenuCommand and calling Create recursively on the items it returns. CreateColumnMenu builds a
 * flat list of checkable items whose clicks toggle IsChecked and swap the checkmark image. Both
 * use the injected image converter for the checkmark and for the icons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AppKit;
using Foundation;
using Xamarin.Forms;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace Mac.Common.UI.View.Studio
{
    public class MenuFactory
    {
        private readonly IValueConverter _imageConverter;

        public MenuFactory(IValueConverter imageConverter)
        {
            if (imageConverter == null)
            {
                throw new ArgumentException(nameof(imageConverter));
            }
            _imageConverter = imageConverter;
        }

        /// <summary>
        /// A null entry in items acts as a separator marker. Nested submenus are built without
        /// tooltips, because the recursive call leaves pShowTooltips at false.
        /// </summary>
        public NSMenu Create(IEnumerable<IMenuItemViewModel> items, bool pShowTooltips = false)
        {
            var menu = new NSMenu();
            foreach (var item in items)
            {
                if (item == null)
                {
                    menu.AddItem(NSMenuItem.SeparatorItem);
                    continue;
                }

                if (!item.IsVisible)
                {
                    continue;
                }

                var menuItem = new NSMenuItem();
                menuItem.Title = item.Text ?? string.Empty;
                if (pShowTooltips)
                    menuItem.ToolTip = item.ToolTip ?? string.Empty;
                // A checked item shows the checkmark instead of its own icon. An item with neither
                // an image nor a check is indented two levels.
                if (item.IsCheckable && item.IsChecked.HasValue && item.IsChecked.Value)
                {
                    menuItem.Image = _imageConverter.Convert("Resources/Misc/checkmark<theme>.svg", typeof(NSImage), null, CultureInfo.CurrentCulture) as NSImage;
                }
                else if ((menuItem.Image = _imageConverter.Convert(item.Icon, typeof(NSImage), null, CultureInfo.CurrentCulture) as NSImage) == null)
                {
                    menuItem.IndentationLevel = 2;
                }
                // An item is enabled only if it has a Command that can execute with a null
                // parameter; this holds for submenu items too, even though their Command is not
                // bound to a click.
                menuItem.Enabled = item.Command != null && item.Command.CanExecute(null);
                if (menuItem.Enabled && item.SubmenuCommand == null)
                {
                    menuItem.Activated += (s, e) => item.Command.Execute(null);
                }
                else if (menuItem.Enabled)
                {
                    // The SubmenuCommand runs while the menu is being built, not when the submenu
                    // opens, so its items are a snapshot taken at creation time.
                    var args = new MenuOpenedEventArgs();
                    item.SubmenuCommand.Execute(args);
                    if (args.Items?.Any() == true)
                    {
                        var submenu = Create(args.Items);
                        menuItem.Submenu = submenu;
                    }
                    else
                    {
                        // A submenu command that returns no items leaves the entry disabled, with
                        // no empty submenu attached.
                        menuItem.Enabled = false;
                    }
                }

                menu.AddItem(menuItem);
            }
            return menu;
        }

        /// <summary>
        /// A null list gives an empty menu. Only checkable items with a non-null IsChecked are
        /// included; null entries are dropped here rather than turned into separators.
        /// </summary>
        public NSMenu CreateColumnMenu(IEnumerable<IMenuItemViewModel> items)
        {
            var menu = new NSMenu();
            if (items == null)
            {
                return menu;
            }
            foreach (var item in items)
            {
                if (item != null && item.IsCheckable)
                {
                    if (item.IsChecked.HasValue)
                    {
                        NSMenuItem menuItem = new NSMenuItem();
                        menuItem.Target = menu;
                        menuItem.Title = item.Text;
                        if (item.IsChecked.HasValue && item.IsChecked.Value)
                        {
                            menuItem.Image = _imageConverter.Convert("Resources/Misc/checkmark<theme>.svg", typeof(NSImage), null, CultureInfo.CurrentCulture) as NSImage;
                        }
                        else
                        {
                            menuItem.IndentationLevel = 2;
                        }
                        // A click flips the view model's IsChecked and updates the image right
                        // away. The indentation set at build time is not changed.
                        menuItem.Activated += (s, e) =>
                        {
                            item.IsChecked = item.IsChecked == null ? new Nullable<bool>() : !item.IsChecked.Value;
                            if (item.IsChecked.Value)
                            {
                                menuItem.Image = _imageConverter.Convert("Resources/Misc/checkmark<theme>.svg", typeof(NSImage), null, CultureInfo.CurrentCulture) as NSImage;
                            }
                            else
                            {
                                menuItem.Image = null;
                            }
                        };

                        menu.AddItem(menuItem);
                    }
                }
            }
            return menu;
        }
    }
}
