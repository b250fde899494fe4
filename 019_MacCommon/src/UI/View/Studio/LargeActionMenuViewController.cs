/*
 * Lays out one 125×125 large action button per item of ItemsSource, in a horizontal stack with
 * 35-point spacing. CreateContainers throws away the previous buttons and builds new ones.
 * CreateContainer binds each button's title, image and command to a menu item view model.
 * LayoutContainers adds the current containers to the stack.
 */
using System;

using AppKit;

using Foundation;

using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;

using MacUIControls;

using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    [Register("LargeActionMenuViewController")]
    public class LargeActionMenuViewController : ItemsViewController
    {
        private readonly Xamarin.Forms.IValueConverter _imageConverter = new ImageConverter();

        #region Constructors
        public LargeActionMenuViewController(IntPtr handle) : base(handle) {
        }

        [Export("initWithCoder:")]
        public LargeActionMenuViewController(Foundation.NSCoder coder) : base(coder) {
        }

        public LargeActionMenuViewController() : base() {
        }

        #endregion
        /// <summary>
        /// Casts View, so it relies on LoadView having created an NSStackView.
        /// </summary>
        public NSStackView StackView {
            get {
                return (NSStackView)View;
            }
        }

        public override void LoadView() {
            View = new NSStackView() {
                Orientation = NSUserInterfaceLayoutOrientation.Horizontal,
                Spacing = 35,
            };
        }

        protected override void LayoutContainers() {
            foreach(NSView container in Containers) {
                StackView.AddView(container, NSStackViewGravity.Center);
            }
        }

        protected override void CreateContainers() {
            // Old buttons leave the view tree before the list is cleared, so a rebuild leaves no
            // stale ones. A null ItemsSource ends with no buttons at all.
            foreach(NSView container in Containers) {
                container.RemoveFromSuperview();
            }

            Containers.Clear();

            if(ItemsSource == null) {
                return;
            }

            foreach(object item in ItemsSource) {
                NSView container = CreateContainer(item);
                Containers.Add(container);
            }
        }

        protected override NSView CreateContainer(object item) {
            LargeActionMenuButton container = new LargeActionMenuButton();

            // Items that are not IMenuItemViewModel still get a sized button, just with no
            // bindings.
            if(item is IMenuItemViewModel vm) {
                container.SetOneWayBinding(nameof(LargeActionMenuButton.Title), nameof(vm.Text), vm);
                // The icon goes through ImageConverter before it reaches the button's Image.
                container.SetOneWayBinding(nameof(LargeActionMenuButton.Image), nameof(vm.Icon), vm, _imageConverter);
                container.BindToCommand(vm, nameof(vm.Command));
            }

            container.SetComponentWidth(container, 125);
            container.SetComponentHeight(container, 125);
            return container;
        }
    }
}
