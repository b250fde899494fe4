/*
 * A collection view data source that leaves item tracking to the Xamarin.Forms.Mac base class.
 * When the base asks for a cell, it hands that request to a function supplied by the caller.
 */
using AppKit;
using Foundation;
using System;

namespace Mac.Common.UI.View.Studio
{
    public class BindableCollectionSource<TItem> : Xamarin.Forms.Mac.ABindableCollectionSource<TItem>
        where TItem : class
    {
        private Func<TItem, NSCollectionView, NSIndexPath, NSCollectionViewItem> _createItem;

        public BindableCollectionSource(NSCollectionView collectionView, Func<TItem, NSCollectionView, NSIndexPath, NSCollectionViewItem> createItem)
             : base(collectionView)
        {
            _createItem = createItem;
        }

        /// <summary>
        /// Passes the item, view and index path through unchanged. The supplied function decides
        /// both how the cell is made and how it is bound.
        /// </summary>
        protected override NSCollectionViewItem CreateViewAndBindItem(TItem pItem, NSCollectionView collectionView, NSIndexPath indexPath)
        {
            return _createItem(pItem, collectionView, indexPath);
        }
    }
}
