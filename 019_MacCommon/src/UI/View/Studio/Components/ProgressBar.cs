/*
 * Two AppKit components: a progress bar that paints its own filled and empty parts, and a flow
 * layout that places the items of section 0 in a left-aligned grid of fixed-size cells. The layout
 * computes the number of items per row in PrepareLayout and reuses that count to position items,
 * find those inside a rect and size the content. It is invalidated only when a bounds change
 * alters that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using ElriLio.UIControls;
using CoreGraphics;
using Foundation;

namespace Mac.Common.UI.View.Studio.Components
{
    public class FileUploadProgressBar : NSProgressIndicator
    {
        public FileUploadProgressBar()
        {
            // Both colors are read once here from the current theme; they can be reassigned later.
            Indeterminate = false;
            Style = NSProgressIndicatorStyle.Bar;

            BarColor = DefaultColors.Singleton.DefaultSelection.ColorWithAlphaComponent(1);
            EmptyColor = DefaultColors.Singleton.DefaultUIBackground;
        }

        public NSColor BarColor { get; set; }

        public NSColor EmptyColor { get; set; }

        public override void DrawRect(CGRect dirtyRect)
        {
            // The filled width is the value's share of the maximum, clamped to the drawn width.
            // Example: width 200, value 30, maximum 120 gives 50 filled and 150 empty; a value
            // above the maximum fills all 200.
            var barWidth = dirtyRect.Width * (DoubleValue / MaxValue);
            if (barWidth < 0d)
            {
                barWidth = 0d;
            }
            else if (barWidth > dirtyRect.Width)
            {
                barWidth = dirtyRect.Width;
            }

            var barFill = new CGRect(dirtyRect.X, dirtyRect.Y, barWidth, dirtyRect.Height);
            var emptyFill = new CGRect(dirtyRect.X + barWidth, dirtyRect.Y, dirtyRect.Width - barWidth, dirtyRect.Height);

            var barPath = new NSBezierPath();
            barPath.AppendPathWithRect(barFill);

            BarColor.Set();
            barPath.Fill();

            var emptyPath = new NSBezierPath();
            emptyPath.AppendPathWithRect(emptyFill);

            EmptyColor.Set();
            emptyPath.Fill();
        }
    }

    public class LeftAlignedCollectionViewFlowLayout : NSCollectionViewFlowLayout
    {
        #region Properties

        /// <summary>
        /// Set in PrepareLayout; every position, range and size computation below divides or
        /// multiplies by it.
        /// </summary>
        private int _itemsPerRow;

        public override CGSize CollectionViewContentSize => GetContentSize();

        #endregion Properties

        #region Methods

        public override void PrepareLayout()
        {
            base.PrepareLayout();

            _itemsPerRow = GetItemsPerRow(CollectionView.Bounds);
        }

        /// <summary>
        /// Example: with 10-point insets, 100-point items and 20-point spacing, widening from 500
        /// to 590 keeps 4 per row and no relayout happens; at 600 it becomes 5 and the layout is
        /// invalidated.
        /// </summary>
        public override bool ShouldInvalidateLayout(CGRect newBounds)
        {
            return GetItemsPerRow(newBounds) != _itemsPerRow;
        }

        public override NSCollectionViewLayoutAttributes GetLayoutAttributesForItem(NSIndexPath indexPath)
        {
            // Works on a copy of the base attributes. Only items are moved; headers and other
            // elements are returned unchanged.
            var item = base.GetLayoutAttributesForItem(indexPath)?.Copy() as NSCollectionViewLayoutAttributes;
            if (item is null || item.RepresentedElementCategory != NSCollectionElementCategory.Item)
            {
                return item;
            }

            // Row-major placement. Example: with 4 per row, item 5 lands in row 1, column 1, so x
            // is one item width plus the interitem spacing.
            var row = item.IndexPath.Item / _itemsPerRow;
            var column = item.IndexPath.Item % _itemsPerRow;

            var ypos = row * (ItemSize.Height + MinimumLineSpacing);
            var xpos = column * (ItemSize.Width + MinimumInteritemSpacing);

            item.Frame = new CGRect(xpos, ypos, item.Frame.Width, item.Frame.Height);
            return item;
        }

        public override NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect)
        {
            return GetItemsInRect(rect)
                .Select(item => GetLayoutAttributesForItem(item))
                .ToArray();
        }

        private IList<NSIndexPath> GetItemsInRect(CGRect rect)
        {
            // A cell is an item plus its trailing spacing, so dividing a coordinate by the cell
            // size gives the row or column under it. Example: with 120-point cells, a rect from x
            // 0 to 250 covers columns 0 to 2.
            var itemSize = new CGSize(ItemSize.Width + MinimumInteritemSpacing, ItemSize.Height + MinimumLineSpacing);

            var startColumn = (int)(Math.Max(0d, rect.Left) / itemSize.Width);
            var endColumn = Math.Min(_itemsPerRow - 1, (int)(rect.Right / itemSize.Width));

            var startRow = (int)(Math.Max(0d, rect.Top) / itemSize.Height);
            var endRow = (int)(rect.Bottom / itemSize.Height);

            var indexPaths = new List<NSIndexPath>();
            for (var row = startRow; row <= endRow; row++)
            {
                for (var column = startColumn; column <= endColumn; column++)
                {
                    var index = row * _itemsPerRow + column;
                    // Past the last item the rest of the row is skipped; later rows start even
                    // further past it.
                    if (index >= CollectionView.GetNumberOfItems(0))
                    {
                        break;
                    }

                    indexPaths.Add(NSIndexPath.FromItemSection(index, 0));
                }
            }

            return indexPaths;
        }

        private int GetItemsPerRow(CGRect rect)
        {
            var minItems = 1;

            // One item always fits, and each further item needs its width plus spacing. Example:
            // width 500, insets 10 each, item 100, spacing 20 gives 380 / 120 = 3, so 4 per row.
            var areaForItems = Math.Max(0d, rect.Width - SectionInset.Left - SectionInset.Right - ItemSize.Width);
            return minItems + (int)(areaForItems / (ItemSize.Width + MinimumInteritemSpacing));
        }

        private CGSize GetContentSize()
        {
            var numItems = CollectionView.GetNumberOfItems(0);

            // Width spans the widest row and height spans the row count, with spacing only between
            // cells. Example: 10 items, 4 per row, items 100 wide, spacing 20 gives a width of 460
            // and 3 rows.
            var width1 = Math.Min(numItems, _itemsPerRow);
            var width2 = ItemSize.Width + (width1 - 1) * (ItemSize.Width + MinimumInteritemSpacing);

            var height = _itemsPerRow == 0 ? 0 : (int)Math.Ceiling((double)numItems / _itemsPerRow);
            var height2 = ItemSize.Height + (height - 1) * (ItemSize.Height + MinimumLineSpacing);

            return new CGSize(width2, height2);
        }

        #endregion Methods
    }
}
