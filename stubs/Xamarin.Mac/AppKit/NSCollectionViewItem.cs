// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSCollectionViewItem : NSViewController
	{
		public NSCollectionViewItem () : base () { }
		protected NSCollectionViewItem (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewItem (IntPtr handle) : base (handle) { }
	}
}
