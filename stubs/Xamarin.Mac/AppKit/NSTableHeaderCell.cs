// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableHeaderCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Lacks AppKit's sort-indicator drawing and its rect.
	/// </summary>
	public class NSTableHeaderCell : NSTextFieldCell
	{
		public NSTableHeaderCell () : base () { }
		public NSTableHeaderCell (string aString) : base (aString) { }
		public NSTableHeaderCell (NSCoder coder) : base (coder) { }
		protected NSTableHeaderCell (NSObjectFlag t) : base (t) { }
		protected internal NSTableHeaderCell (IntPtr handle) : base (handle) { }
	}
}
