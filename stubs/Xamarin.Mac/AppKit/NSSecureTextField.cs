// Stand-in for Apple's AppKit (Xamarin.Mac): NSSecureTextField.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSSecureTextField : NSTextField
	{
		public NSSecureTextField () : base () { }
		public NSSecureTextField (CGRect frameRect) : base (frameRect) { }
		public NSSecureTextField (NSCoder coder) : base (coder) { }
		protected NSSecureTextField (NSObjectFlag t) : base (t) { }
		protected internal NSSecureTextField (IntPtr handle) : base (handle) { }

		public new NSSecureTextFieldCell Cell {
			get { return base.Cell as NSSecureTextFieldCell; }
			set { base.Cell = value; }
		}

		internal override NSCell CreateCell ()
		{
			return new NSSecureTextFieldCell { ControlView = this, Editable = true, Selectable = true, Bezeled = true, DrawsBackground = true };
		}
	}
}
