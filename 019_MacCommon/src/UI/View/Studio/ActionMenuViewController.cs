/*
 * Shows menu items as a horizontal row of fixed-size icon buttons, bound to the "Items" collection
 * of the view's binding context. LoadView makes the root view an NSStackView, and ViewDidLoad
 * binds ItemsSource. For each item, CreateContainer builds a button, and AddContainerToView
 * appends it to the leading edge of the stack. A button whose item has a SubmenuCommand pops up a
 * menu built by the shared MenuFactory; any other item's button is bound to its Command.
 */
using System;
using System.Drawing;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using ValviDor.ViewModel.Core.Studio;

namespace Mac.Common.UI.View.Studio
{
    [Register("ActionMenuViewController")]
    public class ActionMenuViewController : ItemsViewController
    {
        /// <summary>
        /// Static, so every instance shares these converters; the menu factory below uses the same
        /// image converter, so popup icons resolve the same way as button icons.
        /// </summary>
        protected static readonly IValueConverter _imageConverter = new ImageConverter(null);
        protected static readonly IValueConverter _nullValueConverter = new NullValueConverter(string.Empty);
        protected static readonly MenuFactory _menuFactory = new MenuFactory(_imageConverter);

        public AppKit.NSStackView StackView
        {
            // Null if View has been set to anything other than the stack view that LoadView
            // creates.
            get { return View as AppKit.NSStackView; }
        }

        public ActionMenuViewController(IntPtr handle)
            : base(handle)
        {
            // Note: this .ctor should not contain any initialization logic.
        }

        [Export("initWithCoder:")]
        public ActionMenuViewController(NSCoder coder)
            : base(coder)
        {
            // Note: this .ctor should not contain any initialization logic.
        }

        public ActionMenuViewController()
        {
            // Note: this .ctor should not contain any initialization logic.
        }

        public override void LoadView()
        {
            View = new NSStackView { WantsLayer = true, Orientation = NSUserInterfaceLayoutOrientation.Horizontal };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // ItemsSource follows the "Items" path, so the list of buttons changes with the
            // context's item collection.
            this.SetBinding(this, nameof(ItemsSource), "Items");
        }

        /// <summary>
        /// Every button is pinned to 35 by 35 points through its own constraints, so the stack
        /// cannot stretch it. A null view model still gives a blank button with no bindings.
        /// </summary>
        protected virtual NSButton CreateButton(IMenuItemViewModel vm)
        {
            var button = new BBStyledIconButton((NSImage)null);
            button.TranslatesAutoresizingMaskIntoConstraints = false;
            button.CornerRadius = 0;
            button.ImageScaling = NSImageScale.None;
            button.ShowsSelection = false;
            button.AddConstraint(NSLayoutConstraint.Create(button, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1.0f, 35.0f));
            button.AddConstraint(NSLayoutConstraint.Create(button, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1.0f, 35.0f));
            if (vm != null)
            {
                button.SetOneWayBinding(nameof(NSButton.Image), nameof(IMenuItemViewModel.Icon), vm, _imageConverter);
                button.SetOneWayBinding(nameof(NSButton.ToolTip), nameof(IMenuItemViewModel.ToolTip), vm, _nullValueConverter);
            }
            return button;
        }

        /// <summary>
        /// An item that is not an IMenuItemViewModel still gets a blank button, but with no action.
        /// </summary>
        protected override NSView CreateContainer(object item)
        {
            var menuItem = item as IMenuItemViewModel;
            var button = CreateButton(menuItem);
            if (menuItem != null)
            {
                if (menuItem.SubmenuCommand != null)
                {
                    // The submenu is not built until the button is clicked, so its items come from
                    // the view model at that moment.
                    button.Activated += (s, e) =>
                    {
                        var args = new MenuOpenedEventArgs();
                        if (menuItem.SubmenuCommand?.CanExecute(args) == true)
                        {
                            menuItem.SubmenuCommand.Execute(args);
                        }
                        // The menu only opens when the command filled args.Items; otherwise the
                        // click does nothing visible.
                        if (args.Items != null)
                        {
                            var btn = (NSView)s;
                            var menu = _menuFactory.Create(args.Items);
                            // The popup is placed at x = 0 and y = the button's frame height, in
                            // the button's own coordinates.
                            menu.PopUpMenu((NSMenuItem)null, new CGPoint(0, btn.Frame.Height), btn);
                        }
                    };
                }
                else
                {
                    // Items with a submenu never get this binding, so their Command is ignored
                    // here.
                    button.BindToCommand(menuItem, nameof(IMenuItemViewModel.Command));
                }
            }

            return button;
        }

        protected override void AddContainerToView(NSView view)
        {
            StackView.AddView(view, NSStackViewGravity.Leading);
        }
    }
}
