// Stand-in for Apple's AppKit (Xamarin.Mac): NSSearchFieldCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Unlike AppKit's, this cell has no search or cancel button cells.
	/// </summary>
	public class NSSearchFieldCell : NSTextFieldCell
	{
		public NSSearchFieldCell () : base () { }
		public NSSearchFieldCell (string aString) : base (aString) { }
		public NSSearchFieldCell (NSCoder coder) : base (coder) { }
		protected NSSearchFieldCell (NSObjectFlag t) : base (t) { }
		protected internal NSSearchFieldCell (IntPtr handle) : base (handle) { }
	}
}
