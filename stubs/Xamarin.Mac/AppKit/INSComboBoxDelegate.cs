// Stand-in for Apple's AppKit (Xamarin.Mac): INSComboBoxDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSComboBoxDelegate
	{
	}
}
