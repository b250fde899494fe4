/*
 * A base view controller that builds one NSView container for each item of an enumerable
 * ItemsSource. Assigning a different ItemsSource raises a property change and then rebuilds. The
 * old containers are removed and cleared, the abstract CreateContainer makes one container per
 * item, and each is added to the view. LayoutContainers, which is empty here, then lets subclasses
 * position them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreGraphics;
using AppKit;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    [Register("ItemsViewController")]
    public abstract class ItemsViewController : BindableViewController
    {
        /// <summary>
        /// Holds the current containers in the same order as the items they were created from.
        /// </summary>
        public List<NSView> Containers { get; } = new List<NSView>();

        public ItemsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ItemsViewController(NSCoder coder) : base(coder)
        {
        }

        public ItemsViewController()
        {
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                // The check compares references, so assigning the same collection again, or
                // changing its contents in place, does not trigger a rebuild.
                if (_itemsSource != value)
                {
                    var oldValue = _itemsSource;
                    _itemsSource = value;
                    RaisePropertyChanged(nameof(ItemsSource));
                    OnItemsSourceChanged(oldValue, _itemsSource);
                }
            }
        }

        public override void LoadView()
        {
            View = new NSView { WantsLayer = true };
        }

        protected virtual void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            CreateContainers();
            LayoutContainers();
        }

        protected virtual void CreateContainers()
        {
            foreach (var container in Containers)
                container.RemoveFromSuperview();
            Containers.Clear();

            // A null source leaves the controller with no containers.
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                {
                    var container = CreateContainer(item);
                    Containers.Add(container);
                    AddContainerToView(container);
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to place containers somewhere other than the root view.
        /// </summary>
        protected virtual void AddContainerToView(NSView view)
        {
            View.AddSubview(view);
        }

        protected virtual void LayoutContainers()
        {
        }

        protected abstract NSView CreateContainer(object item);

        private IEnumerable _itemsSource;
    }
}
