/*
 * Shows the "Layouts" collection of the binding context as a row of 35-point toggle-style icon
 * buttons, aligned to the top right of the view. CreateContainer builds and binds one button per
 * item, with its checked state mirrored from IsChecked. LayoutContainers then chains the buttons
 * from right to left with Auto Layout constraints added to the root view.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using ElriLio.UIControls;
using AppKit;
using CoreGraphics;
using Foundation;
using Xamarin.Forms.Mac;
using ValviDor.ViewModel.Core.Studio;

namespace Mac.Common.UI.View.Studio
{
    [Register("LayoutsViewController")]
    public class LayoutsViewController : ItemsViewController
    {
        private static readonly IValueConverter _checkBoxConverter = new CheckBoxConverter();
        private static readonly IValueConverter _imageConverter = new ImageConverter(null);
        private static readonly IValueConverter _nullValueConverter = new NullValueConverter(string.Empty);

        public LayoutsViewController(IntPtr handle)
            : base(handle)
        {
            // Note: this .ctor should not contain any initialization logic.
        }

        [Export("initWithCoder:")]
        public LayoutsViewController(NSCoder coder)
            : base(coder)
        {
            // Note: this .ctor should not contain any initialization logic.
        }

        public LayoutsViewController()
        {
            // Note: this .ctor should not contain any initialization logic.
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.SetBinding(this, nameof(ItemsSource), "Layouts");
        }

        /// <summary>
        /// ShowsSelection is on and State is bound to IsChecked, so the selected layout shows as
        /// pressed. Sizing is left to LayoutContainers.
        /// </summary>
        protected override NSView CreateContainer(object item)
        {
            var button = new BBStyledIconButton((NSImage)null);
            button.CornerRadius = 0;
            button.ImageScaling = NSImageScale.None;
            button.ShowsSelection = true;
            IMenuItemViewModel vm = item as IMenuItemViewModel;
            if (vm != null)
            {
                button.SetOneWayBinding(nameof(NSButton.Image), nameof(IMenuItemViewModel.Icon), vm, _imageConverter);
                button.SetOneWayBinding(nameof(NSButton.State), nameof(IMenuItemViewModel.IsChecked), vm, _checkBoxConverter);
                button.SetOneWayBinding(nameof(NSButton.ToolTip), nameof(IMenuItemViewModel.ToolTip), vm, _nullValueConverter);
                button.BindToCommand(vm, nameof(IMenuItemViewModel.Command));
            }
            return button;
        }

        /// <summary>
        /// Walks the containers in reverse order. With buttons A, B and C, C's right edge is pinned
        /// to the view's right edge, B's right edge to C's left edge, and A's right edge to B's
        /// left edge, with no gap between them. Each button is also pinned to the view's top and
        /// sized 35 by 35.
        /// </summary>
        protected override void LayoutContainers()
        {
            base.LayoutContainers();
            var view = this.View;
            var attribute = NSLayoutAttribute.Right;
            var c = 0.0f;
            foreach (var container in Containers.AsEnumerable().Reverse())
            {
                container.TranslatesAutoresizingMaskIntoConstraints = false;
                View.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Right, NSLayoutRelation.Equal, view, attribute, 1.0f, c));
                View.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1.0f, 35.0f));
                View.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1.0f, 0));
                View.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1.0f, 35.0f));
                view = container;
                attribute = NSLayoutAttribute.Left;
                c = 0;
            }
        }
    }
}
