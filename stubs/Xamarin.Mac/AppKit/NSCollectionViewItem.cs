// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>The controller of one item of a collection view: its object, selected and highlight state.</summary>
	public class NSCollectionViewItem : NSViewController
	{
		public NSCollectionViewItem () : base () { }
		public NSCollectionViewItem (NSCoder coder) : base (coder) { }
		public NSCollectionViewItem (string nibNameOrNull, NSBundle nibBundleOrNull) : base (nibNameOrNull, nibBundleOrNull) { }
		protected NSCollectionViewItem (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewItem (IntPtr handle) : base (handle) { }

		public virtual NSCollectionView CollectionView { get; internal set; }
		public virtual bool Selected { get; set; }
		public virtual NSImageView ImageView { get; set; }
		public virtual NSTextField TextField { get; set; }
	}
}
