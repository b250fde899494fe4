// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewFlowLayout.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Places items of ItemSize in rows across the collection view's width, spaced by the minimum spacings.</summary>
	public class NSCollectionViewFlowLayout : NSCollectionViewLayout
	{
		public NSCollectionViewFlowLayout () : base () { }
		public NSCollectionViewFlowLayout (NSCoder coder) : base (coder) { }
		protected NSCollectionViewFlowLayout (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewFlowLayout (IntPtr handle) : base (handle) { }

		public virtual CGSize ItemSize { get; set; } = new CGSize (50, 50);
		/// <summary>
		/// Kept but never used for sizing; in AppKit a nonzero estimate makes items size
		/// themselves.
		/// </summary>
		public virtual CGSize EstimatedItemSize { get; set; }
		public virtual nfloat MinimumInteritemSpacing { get; set; } = 10;
		public virtual nfloat MinimumLineSpacing { get; set; } = 10;
		public virtual NSEdgeInsets SectionInset { get; set; }

		nint ItemsPerRow {
			get {
				nfloat width = (CollectionView?.Frame.Width ?? 0) - SectionInset.Left - SectionInset.Right;
				nfloat step = ItemSize.Width + MinimumInteritemSpacing;
				if (step <= 0)
					return 1;
				return Math.Max (1, (nint)Math.Floor ((double)((width + MinimumInteritemSpacing) / step)));
			}
		}

		public override NSCollectionViewLayoutAttributes GetLayoutAttributesForItem (NSIndexPath indexPath)
		{
			if (indexPath == null)
				return null;
			nint perRow = ItemsPerRow;
			nint row = indexPath.Item / perRow, column = indexPath.Item % perRow;
			return new NSCollectionViewLayoutAttributes {
				IndexPath = indexPath,
				RepresentedElementCategory = NSCollectionElementCategory.Item,
				Frame = new CGRect (SectionInset.Left + column * (ItemSize.Width + MinimumInteritemSpacing),
					SectionInset.Top + row * (ItemSize.Height + MinimumLineSpacing), ItemSize.Width, ItemSize.Height),
			};
		}

		public override NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements (CGRect rect)
		{
			var result = new List<NSCollectionViewLayoutAttributes> ();
			var cv = CollectionView;
			if (cv == null)
				return result.ToArray ();
			// Only section 0 is laid out; AppKit's flow layout places every section, each after
			// the one before, with its own insets.
			for (nint i = 0; i < cv.GetNumberOfItems (0); i++) {
				var a = GetLayoutAttributesForItem (NSIndexPath.FromItemSection (i, 0));
				if (a.Frame.IntersectsWith (rect))
					result.Add (a);
			}
			return result.ToArray ();
		}

		public override CGSize CollectionViewContentSize {
			get {
				nint count = CollectionView?.GetNumberOfItems (0) ?? 0;
				nint rows = (count + ItemsPerRow - 1) / ItemsPerRow;
				nfloat height = rows == 0 ? 0 : rows * ItemSize.Height + (rows - 1) * MinimumLineSpacing + SectionInset.Top + SectionInset.Bottom;
				return new CGSize (CollectionView?.Frame.Width ?? 0, height);
			}
		}
	}
}
