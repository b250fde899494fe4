/*
 * Shows a row of breadcrumb buttons, one for each item in the bound Items collection. Binding
 * ItemsSource in ViewDidLoad makes the base class rebuild the buttons whenever that value is
 * replaced. This class builds each button from a breadcrumb view model, drops the tail of the
 * first button, disables the last one, and chains them left to right with constraints.
 */
using System;
using System.Linq;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using AppKit;

namespace Mac.Common.UI.View.Studio
{
    [Register("BreadcrumbsViewController")]
    public class BreadcrumbsViewController : ItemsViewController
    {
        public BreadcrumbsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BreadcrumbsViewController(NSCoder coder) : base(coder)
        {
        }

        public BreadcrumbsViewController()
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Binds ItemsSource one-way to Items, so each new value runs CreateContainers and then
            // LayoutContainers in the base class.
            SetBinding(this, "ItemsSource", "Items", null, BindingMode.OneWay, null);
        }

        protected override NSView CreateContainer(object item)
        {
            var breadcrumb = new BreadcrumbButton(new BreadcrumbStyle());

            if (item is IBreadcrumbViewModel crumb)
            {
                breadcrumb.SetOneWayBinding("Title", "Text", crumb);
                breadcrumb.BindToCommand(crumb, "Command");

                // The icon binding is only added when Icon is non-null at the moment the button is
                // created.
                if (crumb.Icon != null)
                    breadcrumb.SetOneWayBinding("Icon", "Icon", crumb, _imageConverter);
            }

            return breadcrumb;
        }

        protected override void CreateContainers()
        {
            base.CreateContainers();

            // With a single item, the same button gets both a zero tail width and a disabled
            // state.
            if (Containers.FirstOrDefault() is BreadcrumbButton first)
                first.TailWidth = 0;

            if (Containers.LastOrDefault() is BreadcrumbButton last)
                last.Enabled = false;
        }

        protected override void LayoutContainers()
        {
            base.LayoutContainers();

            var view = View;
            var attr = NSLayoutAttribute.Left;
            var constant = 0f;

            foreach (var container in Containers)
            {
                container.TranslatesAutoresizingMaskIntoConstraints = false;
                // The first button's left edge is pinned to View.Left with offset 0. Each later
                // button is pinned to the previous button's Right with offset -9, so neighbours
                // overlap by 9 points. For example: A.Left = View.Left, B.Left = A.Right - 9,
                // C.Left = B.Right - 9.
                View.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Left, NSLayoutRelation.Equal, view, attr, 1.0f, constant));
                View.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1.0f, 0));
                View.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1.0f, 0));
                
                view = container;
                attr = NSLayoutAttribute.Right;
                constant = -9;
            }
        }

        private static readonly IValueConverter _imageConverter = new ImageConverter();
    }
}
