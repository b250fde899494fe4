// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewFlowLayout.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSCollectionViewFlowLayout : NSCollectionViewLayout
	{
		public NSCollectionViewFlowLayout () : base () { }
		protected NSCollectionViewFlowLayout (NSObjectFlag t) : base (t) { }
		protected internal NSCollectionViewFlowLayout (IntPtr handle) : base (handle) { }
	}
}
