// Stand-in for Apple's AppKit (Xamarin.Mac): NSComboBoxDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSComboBoxDataSource : NSObject
	{
		public NSComboBoxDataSource () : base () { }
		protected NSComboBoxDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSComboBoxDataSource (IntPtr handle) : base (handle) { }
	}
}
