// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextViewSelectorCommand.
using System;
using ObjCRuntime;

namespace AppKit
{
	public delegate bool NSTextViewSelectorCommand (NSTextView textView, Selector commandSelector);
}
