// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextFieldCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTextFieldCell : NSActionCell
	{
		public NSTextFieldCell () : base () { }
		public NSTextFieldCell (string aString) : base (aString) { }
		public NSTextFieldCell (NSImage image) : base (image) { }
		public NSTextFieldCell (NSCoder coder) : base (coder) { }
		protected NSTextFieldCell (NSObjectFlag t) : base (t) { }
		protected internal NSTextFieldCell (IntPtr handle) : base (handle) { }

		public virtual NSColor BackgroundColor { get; set; }
		/// <summary>
		/// TextColor starts null in this stub, unlike AppKit, where a text field cell starts with
		/// the control text color.
		/// </summary>
		public virtual NSColor TextColor { get; set; }
		public virtual bool DrawsBackground { get; set; }
		public virtual string PlaceholderString { get; set; }
		public virtual NSTextFieldBezelStyle BezelStyle { get; set; }
	}
}
