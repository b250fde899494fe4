// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewLayout.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSCollectionViewLayout : NSObject
	{
		public NSCollectionViewLayout () : base () { }
		protected NSCollectionViewLayout (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewLayout (IntPtr handle) : base (handle) { }
	}
}
