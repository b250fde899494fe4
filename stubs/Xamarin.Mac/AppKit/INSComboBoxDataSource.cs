// Stand-in for Apple's AppKit (Xamarin.Mac): INSComboBoxDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public interface INSComboBoxDataSource
	{
	}
}
