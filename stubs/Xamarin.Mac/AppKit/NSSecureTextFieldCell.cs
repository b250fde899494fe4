// Stand-in for Apple's AppKit (Xamarin.Mac): NSSecureTextFieldCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Unlike AppKit's, this cell has no EchosBullets setting, which there masks typed characters.
	/// </summary>
	public class NSSecureTextFieldCell : NSTextFieldCell
	{
		public NSSecureTextFieldCell () : base () { }
		public NSSecureTextFieldCell (string aString) : base (aString) { }
		public NSSecureTextFieldCell (NSCoder coder) : base (coder) { }
		protected NSSecureTextFieldCell (NSObjectFlag t) : base (t) { }
		protected internal NSSecureTextFieldCell (IntPtr handle) : base (handle) { }
	}
}
