/*
 * Feeds a collection view with colors through an NSArrayController and reports the user's pick.
 * The constructor stores the color list, builds the controller, starts observing its selection
 * indexes and then copies the colors into it. Each selection change becomes a set of index numbers
 * and goes through ItemsSelected, which raises ColorSelected. When no color list is passed, a
 * default BBStyledColorPickerColors is created.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Xamarin.Forms.Mac;

namespace ElriLio.UIControls
{
	public class BBStyledColorPickerLegacyDataSource : ABindableCollectionSource<NSColor>, IBBStyledColorPickerDataSource
    {
		public BBStyledColorPickerLegacyDataSource(NSCollectionView pCollectionView, BBStyledColorPickerColors pColors = null) : base(pCollectionView)
        {
            _collectionView = pCollectionView;
            ItemsSource = pColors ?? new BBStyledColorPickerColors(true);

            //create refences for array controller
            ItemsSourceArrayController = new NSArrayController();
            // Added colors are not selected, and the controller may hold no selection, so a reload
            // leaves nothing picked.
            ItemsSourceArrayController.SelectsInsertedObjects = false;
            ItemsSourceArrayController.AvoidsEmptySelection = false;

            AddItemSourceSelectionIndexObserver();

            ReloadCollectionView();
        }

        /// <summary>
        /// Occurs when user selects a color.
        /// </summary>
        public event EventHandler ColorSelected;

        private IDisposable _selectionObserver;

        /// <summary>
        /// The selection observer is released after base disposal; clearing the field makes a
        /// second call do nothing.
        /// </summary>
        protected override void Dispose(bool disposing) 
        {
            base.Dispose(disposing);

            if (_selectionObserver != null)
            {
                _selectionObserver.Dispose();
                _selectionObserver = null;
            }
        }

        protected override void ReloadCollectionView()
        {
            // The controller is null until the constructor assigns it, so a reload that runs
            // before that point does nothing.
            if (ItemsSourceArrayController != null)
            {
                // The controller is emptied and refilled: with 5 arranged colors the range covers
                // indexes 0 to 4 and all are removed, then each color in ItemsSource is added in
                // order.
                var range = new NSRange(0, ItemsSourceArrayController.ArrangedObjects().Length);
				ItemsSourceArrayController.Remove(NSIndexSet.FromNSRange(range));

                foreach (var color in ItemsSource)
                    ItemsSourceArrayController.AddObject(color);
            }
        }

        void AddItemSourceSelectionIndexObserver()
        {
            _selectionObserver = ItemsSourceArrayController.AddObserver("selectionIndexes", NSKeyValueObservingOptions.New, (NSObservedChange obj) =>
            {
                var indexes = ItemsSourceArrayController.SelectionIndexes;

                if (indexes != null)
                {
                    // Each selected index becomes an NSNumber in a set, which matches the NSSet
                    // parameter ItemsSelected takes.
                    NSMutableSet selectedSet = new NSMutableSet();
                    foreach (var index in indexes)
                        selectedSet.Add(NSNumber.FromNUInt(index));
                    
                    ItemsSelected(_collectionView, selectedSet);
                }
            });
        }

        public NSColor SelectedColor
        {
            get { return SelectedObject; }
            set { SelectedObject = value; }
        }

        public NSArrayController ItemsSourceArrayController { get; private set; }

        public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
            base.ItemsSelected(collectionView, indexPaths);
            // The base selection handling has already run, even when nothing listens for
            // ColorSelected.
            if (ColorSelected == null)
                return;

            ColorSelected(this, EventArgs.Empty);
        }

        protected override NSCollectionViewItem CreateViewAndBindItem(NSColor pItem, NSCollectionView collectionView, NSIndexPath indexPath)
        {
            return new BBStyledColorItemViewController()
            {
                RepresentedObject = pItem
            };
        }

        IEnumerable<NSColor> IBBStyledColorPickerDataSource.ItemsSource
        {
            get { return ItemsSource; }
            set { ItemsSource = value; }
        }

    }
}
