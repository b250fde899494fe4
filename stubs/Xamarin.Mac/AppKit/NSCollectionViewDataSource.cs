// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSCollectionViewDataSource : NSObject
	{
		public NSCollectionViewDataSource () : base () { }
		protected NSCollectionViewDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewDataSource (IntPtr handle) : base (handle) { }
	}
}
