using System;
using AppKit;
using Mirilix.Apple.PDF;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Flyout
{
    /// <summary>
    /// Wraps an existing control so that activating it opens either a popover or a menu. Only one
    /// handler is attached at a time, so the most recent AddFlyoutToControl or AddMenuToControl
    /// call wins.
    /// </summary>
    public class FlyoutControl : NSView
    {
        private EventHandler _baseControlActivated;

        private NSPopover _popover;
        private NSPopUpButtonCell _popupCell;

        public FlyoutControl (NSControl pBaseControl)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            BaseControl = pBaseControl;
        }

        public NSControl BaseControl { get; }

        public void AddFlyoutToControl(Func<NSViewController> pViewControllerCreationFunc)
        {
            // The popover is created fresh on each call, so any content view controller from an
            // earlier call is dropped.
            CreatePopover();

            EventHandler flyoutHandler = CreateNewFlyoutEventHandler(pViewControllerCreationFunc);
            AddEventHandler(flyoutHandler);
        }

        public void AddMenuToControl (IFlyoutMenu pMenu)
        {
            EventHandler menuHandler = CreateNewMenuEventHandler(pMenu);
            AddEventHandler(menuHandler);
        }

        private void CreatePopover ()
        {
            _popover = new NSPopover();
            _popover.Behavior = NSPopoverBehavior.Semitransient;
        }

        private void AddEventHandler (EventHandler handler)
        {
            // Detach the previous handler first, so that one click never fires both a popover and
            // a menu.
            if (_baseControlActivated != null)
            {
                BaseControl.Activated -= _baseControlActivated;
                _baseControlActivated = null;
            }

            _baseControlActivated = handler;
            BaseControl.Activated += _baseControlActivated;
        }

        /// <summary>
        /// This event handler will create and set the viewController on the popover.  Then, upon every click it will
        /// show the popover, setting the flyout control to automatically close it next time the control is clicked.
        /// </summary>
        private EventHandler CreateNewFlyoutEventHandler (Func<NSViewController> pViewControllerCreationFunc)
        {
            return (sender, e) =>
            {
                // A second click on the base control while the popover is up acts as a toggle and
                // closes it.
                if (_popover.Shown)
                {
                    _popover.Close();
                    return;
                }

                // The factory runs lazily, once per popover, on the first show. Later clicks reuse
                // the same controller.
                if (_popover.ContentViewController == null)
                {
                    _popover.ContentViewController = pViewControllerCreationFunc();
                }

                _popover.Show(BaseControl.Bounds, BaseControl, NSRectEdge.MaxYEdge);
            };
        }

        /// <summary>
        /// Set up the event to pop up a menu, rather than an NSPopover and show the view controller contents.  In this
        /// case, the flyout control needs an actual NSMenu to exist. 
        /// Right now it is using an NSPopUpButtonCell so that the menu items are selectable that are contained in the
        /// flyout.
        /// 
        /// Even if the button isn't actually meant to act as a flyout menu for selecting items, anytime we actually want
        /// to pop up the menu we should use the NSPopupButtonCell as this will give us the TouchBar item
        /// </summary>
        private EventHandler CreateNewMenuEventHandler (IFlyoutMenu pMenu)
        {
            void handler(object sender, EventArgs e)
            {
                // The menu is rebuilt on every activation, so its items reflect the current state.
                pMenu.BuildMenu();

                if (pMenu is Mirilix.Framework.Menu.IMenu rfMenu) {
                    rfMenu
                        .Show(
                            BaseControl.Bounds.ToBBRectF(),
                            BaseControl);
                } else {

                    CreatePopupButtonCellIfItDoesntExist();

                    _popupCell.Menu = pMenu.Menu;

                    // Put in an empty first item (because NSPopUpButtonCell will have it's first item shown in the bar)
                    AddPlaceholderMenuItem(pMenu.Menu);

                    _popupCell.PerformClick(BaseControl.Bounds, BaseControl);
                }
            }
            return handler;
        }

        /// <summary>
        /// Creates an action(flyout/menu) sheet
        /// </summary>
        private void CreatePopupButtonCellIfItDoesntExist()
        {
            if (_popupCell == null)
            {
                // The pull-down cell is created once and reused for every later menu activation.
                _popupCell = new NSPopUpButtonCell(string.Empty, true);
            }
        }

        private void AddPlaceholderMenuItem(NSMenu pMenu)
        {
            pMenu.InsertItem("Placeholder", null, string.Empty, 0);
        }
    }
}
