// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Answers a collection view about its sections and items; the defaults hold one empty section.</summary>
	public class NSCollectionViewDataSource : NSObject, INSCollectionViewDataSource
	{
		public NSCollectionViewDataSource () : base () { }
		protected NSCollectionViewDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewDataSource (IntPtr handle) : base (handle) { }

		public virtual nint GetNumberOfSections (NSCollectionView collectionView) => 1;
		public virtual nint GetNumberofItems (NSCollectionView collectionView, nint section) => 0;
		public virtual NSCollectionViewItem GetItem (NSCollectionView collectionView, NSIndexPath indexPath) => null;
	}
}
