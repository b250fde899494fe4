// Stand-in for Apple's AppKit (Xamarin.Mac): NSSliderCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Unlike AppKit's, this cell keeps no slider values.
	/// </summary>
	public class NSSliderCell : NSActionCell
	{
		public NSSliderCell () : base () { }
		protected NSSliderCell (NSObjectFlag t) : base (t) { }
		protected internal NSSliderCell (IntPtr handle) : base (handle) { }
	}
}
