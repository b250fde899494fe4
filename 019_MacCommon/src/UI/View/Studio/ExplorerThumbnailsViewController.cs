/*
 * Shows explorer items as a grid of 200 by 200 cells in a scroll view inset 5 points from each
 * edge. The scroll view and the collection view are built lazily, and building the scroll view
 * also builds the collection view. That step sets a left-aligned flow layout, registers three item
 * classes, and binds a BindableCollectionSource's items and selection to the controller's Items
 * and SelectedObjects. For each item, CreateViewItem picks a registered identifier from the item's
 * view-model type, makes the item view and sets the item as its data context.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Mac.Common.UI.View.Studio.Components;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    [Register("ExplorerThumbnailsViewController")]
    public class ExplorerThumbnailsViewController : BindableViewController
    {
        #region Initialization

        public ExplorerThumbnailsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ExplorerThumbnailsViewController(NSCoder coder) : base(coder) { }

        public ExplorerThumbnailsViewController() { }

        #endregion

        #region Instance Variables

        private NSScrollView _scrollView;
        private NSCollectionView _collectionView;

        #endregion

        #region Properties

        /// <summary>
        /// The first read builds the scroll view, which reads CollectionView for its document view,
        /// so both exist afterwards.
        /// </summary>
        public NSScrollView ScrollView => _scrollView ?? (_scrollView = CreateScrollView());

        public NSCollectionView CollectionView => _collectionView ?? (_collectionView = CreateCollectionView());

        #endregion

        #region Overrides

        public override void LoadView()
        {
            View = new NSView
            {
                WantsLayer = true,
            };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.AddSubview(ScrollView);

            // Autoresizing constraints are off so the constraints below alone inset the scroll
            // view by 5 points; the trailing and bottom constants are negative to pull those edges
            // inward.
            ScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, View, NSLayoutAttribute.Leading, 1, 5));
			View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, View, NSLayoutAttribute.Trailing, 1, -5));
			View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 5));
			View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, -5));
        }

        #endregion

        #region Protected Methods

        protected NSScrollView CreateScrollView()
        {
            return new BBStyledScrollView
            {
                HasVerticalScroller = true,
                HasHorizontalScroller = false,
                AutohidesScrollers = true,
                DocumentView = CollectionView
            };
        }

        /// <summary>
        /// The fixed cell size for the flow layout; with 5-point spacing, three cells in a row need
        /// 3×200 + 2×5 = 610 points of width.
        /// </summary>
        public static readonly CGSize ITEM_SIZE = new CGSize(200, 200);

        protected NSCollectionView CreateCollectionView()
        {
            var collection = new ExplorerCollectionView();

            collection.AllowsEmptySelection = false;
            collection.Selectable = true;
            collection.AllowsMultipleSelection = true;
            collection.AllowsEmptySelection = true;
            // A clear background stops the collection view from painting its own fill behind the
            // cells.
            collection.BackgroundColors = new[] { NSColor.Clear };
            collection.CollectionViewLayout = new LeftAlignedCollectionViewFlowLayout()
            {
                ItemSize = ITEM_SIZE,
                MinimumInteritemSpacing = 5f,
                MinimumLineSpacing = 5f,
                SectionInset = new NSEdgeInsets(0, 0, 0, 0)
            };

            // CreateViewItem is passed to the source as its item factory.
            var source = new BindableCollectionSource<object>(collection, CreateViewItem);
            
            collection.DataSource = source;
            // These identifiers must match the strings from GetItemIdentifier, because MakeItem
            // looks up the item class by identifier.
            collection.RegisterClassForItem(typeof(ExplorerItem), "ExplorerItem");
            collection.RegisterClassForItem(typeof(DocumentExplorerItem), "DocumentExplorerItem");
            collection.RegisterClassForItem(typeof(DrawingSheetExplorerItem), "DrawingSheetExplorerItem");

            // Items follow the view model one way, while SelectedObjects syncs both ways between
            // the source and the view model.
            SetBinding(source, "ItemsSource", "Items", null, BindingMode.OneWay);
            SetBinding(source, "SelectedObjects", "SelectedObjects", null, BindingMode.TwoWay);

            // The collection view takes the controller's DataContext so its own bindings resolve
            // against the same view model.
            collection.SetOneWayBinding("DataContext", "DataContext", this);

            return collection;
        }

        protected virtual NSCollectionViewItem CreateViewItem(object item, NSCollectionView collectionView, NSIndexPath index)
        {
            var identifier = GetItemIdentifier(item);

            // The GetItemIdentifier here always returns a string, so only an override can reach
            // this null return.
            if (identifier == null)
            {
                return null;
            }

            // MakeItem creates or reuses an item of the class registered under this identifier.
            var viewItem = collectionView.MakeItem(identifier, index);

            // Items that are not a BindableCollectionViewItem are returned without a data context.
            if (viewItem is BindableCollectionViewItem bindViewItem)
            {
                bindViewItem.DataContext = item;
            }

            return viewItem;
        }

        protected virtual string GetItemIdentifier(object item)
        {
            // Directories and files share the document item view, drawing items get the sheet
            // view, and anything else gets the generic ExplorerItem.
            if (item is IDirectoryViewModel)
            {
                return "DocumentExplorerItem";
            }
            if (item is IFileViewModel)
            {
                return "DocumentExplorerItem";
            }
            if (item is IDrawingItemViewModel)
            {
                return "DrawingSheetExplorerItem";
            }
            return "ExplorerItem";
        }

        #endregion
    }
}
