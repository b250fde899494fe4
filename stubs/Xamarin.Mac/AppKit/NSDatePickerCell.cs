// Stand-in for Apple's AppKit (Xamarin.Mac): NSDatePickerCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Keeps none of AppKit's date picker state here.
	/// </summary>
	public class NSDatePickerCell : NSActionCell
	{
		public NSDatePickerCell () : base () { }
		protected NSDatePickerCell (NSObjectFlag t) : base (t) { }
		protected internal NSDatePickerCell (IntPtr handle) : base (handle) { }
	}
}
