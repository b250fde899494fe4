/*
 * Feeds the picker's collection view from a colour list, keeps at most one selected colour, and
 * raises ColorSelected whenever the view reports a selection.
 */
using AppKit;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Mac;
using Foundation;

namespace ElriLio.UIControls
{
	public class BBStyledColorPickerDataSource : ABindableCollectionSource<NSColor>, IBBStyledColorPickerDataSource
	{
		public BBStyledColorPickerDataSource (NSCollectionView pCollectionView, BBStyledColorPickerColors pColors = null) : base (pCollectionView)
		{
			// Without a colour list, a default set that includes the clear choice is used.
			ItemsSource = pColors ?? new BBStyledColorPickerColors (true);
			pCollectionView.AllowsEmptySelection = true;
			pCollectionView.AllowsMultipleSelection = false;
		}

		public event EventHandler ColorSelected;

		public NSColor SelectedColor {
			get {
				return SelectedObject;
			}
			set {
				SelectedObject = value;
			}
		}

		IEnumerable<NSColor> IBBStyledColorPickerDataSource.ItemsSource {
			get {
				return base.ItemsSource;
			}
			set {
				base.ItemsSource = value;
			}
		}

		public override void ItemsSelected (NSCollectionView collectionView, NSSet indexPaths)
		{
			// Listeners are notified only after the base handling of the selection.
			base.ItemsSelected (collectionView, indexPaths);

			if (ColorSelected == null) {
				return;
			}

			ColorSelected (this, EventArgs.Empty);
		}

		[Export("collectionView:shouldChangeItemsAtIndexPaths:toHighlightState:")]
		public NSSet ShouldChangeItems(NSCollectionView collectionView, NSSet indexPaths, NSCollectionViewItemHighlightState highlightState)
		{
			// Returning an empty set vetoes every change to no highlight; other highlight changes
			// pass unchanged.
			if (highlightState == NSCollectionViewItemHighlightState.None) {
				return new NSSet ();
			} else {
				return indexPaths;
			}
		}

		protected override NSCollectionViewItem CreateViewAndBindItem (NSColor pItem, NSCollectionView collectionView, NSIndexPath indexPath)
		{
			var item = collectionView.MakeItem(BBStyledColorItemViewController.ITEM_IDENTIFIER, indexPath) as BBStyledColorItemViewController;
			if (item != null)
			{
				if (indexPath.Item > -1)
				{
					item.Color = pItem;

					// The item matching SelectedColor is marked and made the view's only
					// selection, so a reopened grid shows the current pick. Other items are
					// cleared because items are reused.
					if (pItem.IsEqual(SelectedColor))
					{
						item.Selected = true;
						collectionView.SelectionIndexPaths = new NSSet(indexPath);
					}
					else
					{
						item.Selected = false;
					}
				}
			}
			return item;
		}
	}
}
