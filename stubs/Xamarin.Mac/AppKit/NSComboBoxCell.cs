// Stand-in for Apple's AppKit (Xamarin.Mac): NSComboBoxCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Adds nothing to NSTextFieldCell here, unlike AppKit's, which keeps the combo box's list
	/// items.
	/// </summary>
	public class NSComboBoxCell : NSTextFieldCell
	{
		public NSComboBoxCell () : base () { }
		public NSComboBoxCell (string aString) : base (aString) { }
		public NSComboBoxCell (NSCoder coder) : base (coder) { }
		protected NSComboBoxCell (NSObjectFlag t) : base (t) { }
		protected internal NSComboBoxCell (IntPtr handle) : base (handle) { }
	}
}
