// Stand-in for Apple's AppKit (Xamarin.Mac): NSStepperCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Holds no bounds, increment or wrapping, unlike AppKit's cell.
	/// </summary>
	public class NSStepperCell : NSActionCell
	{
		public NSStepperCell () : base () { }
		protected NSStepperCell (NSObjectFlag t) : base (t) { }
		protected internal NSStepperCell (IntPtr handle) : base (handle) { }
	}
}
