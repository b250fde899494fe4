// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewLayoutAttributes.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSCollectionViewLayoutAttributes : NSObject
	{
		public NSCollectionViewLayoutAttributes () : base () { }
		protected NSCollectionViewLayoutAttributes (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewLayoutAttributes (IntPtr handle) : base (handle) { }
	}
}
