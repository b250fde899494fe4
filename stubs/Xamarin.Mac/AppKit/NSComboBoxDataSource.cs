// Stand-in for Apple's AppKit (Xamarin.Mac): NSComboBoxDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Answers a combo box about its items; the defaults hold none.</summary>
	public class NSComboBoxDataSource : NSObject, INSComboBoxDataSource
	{
		public NSComboBoxDataSource () : base () { }
		protected NSComboBoxDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSComboBoxDataSource (IntPtr handle) : base (handle) { }

		public virtual nint ItemCount (NSComboBox comboBox) => 0;
		public virtual NSObject ObjectValueForItem (NSComboBox comboBox, nint index) => null;
		public virtual nint IndexOfItem (NSComboBox comboBox, string value) => -1;
	}
}
