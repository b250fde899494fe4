// Stand-in for Apple's AppKit (Xamarin.Mac): NSControlCommand.
using System;
using ObjCRuntime;

namespace AppKit
{
	public delegate bool NSControlCommand (NSControl control, NSTextView textView, Selector commandSelector);
}
