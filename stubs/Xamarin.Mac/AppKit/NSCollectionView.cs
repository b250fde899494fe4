// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSCollectionView : NSView
	{
		public NSCollectionView () : base () { }
		protected NSCollectionView (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionView (IntPtr handle) : base (handle) { }
	}
}
