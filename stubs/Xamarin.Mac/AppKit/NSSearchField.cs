// Stand-in for Apple's AppKit (Xamarin.Mac): NSSearchField.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSSearchField : NSTextField
	{
		public NSSearchField () : base () { }
		public NSSearchField (CGRect frameRect) : base (frameRect) { }
		public NSSearchField (NSCoder coder) : base (coder) { }
		protected NSSearchField (NSObjectFlag t) : base (t) { }
		protected internal NSSearchField (IntPtr handle) : base (handle) { }

		public new NSSearchFieldCell Cell {
			get { return base.Cell as NSSearchFieldCell; }
			set { base.Cell = value; }
		}

		internal override NSCell CreateCell ()
		{
			return new NSSearchFieldCell { ControlView = this, Editable = true, Selectable = true, Bezeled = true, DrawsBackground = true };
		}
	}
}
