// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewLayout.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Places a collection view's items; a plain layout places none.</summary>
	public class NSCollectionViewLayout : NSObject
	{
		public NSCollectionViewLayout () : base () { }
		/// <summary>
		/// The coder is ignored here; AppKit reads the layout's state from the archive.
		/// </summary>
		public NSCollectionViewLayout (NSCoder coder) : base () { }
		protected NSCollectionViewLayout (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewLayout (IntPtr handle) : base (handle) { }

		public virtual NSCollectionView CollectionView { get; internal set; }
		public virtual CGSize CollectionViewContentSize => CGSize.Empty;

		public virtual void PrepareLayout () { }
		public virtual bool ShouldInvalidateLayout (CGRect newBounds) => false;
		public virtual NSCollectionViewLayoutAttributes GetLayoutAttributesForItem (NSIndexPath indexPath) => null;
		public virtual NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements (CGRect rect) => new NSCollectionViewLayoutAttributes[0];
	}
}
