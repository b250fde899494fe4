// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutYAxisAnchor.
using System;
using Foundation;

namespace AppKit
{
	public class NSLayoutYAxisAnchor : NSLayoutAnchor<NSLayoutYAxisAnchor>
	{
		internal NSLayoutYAxisAnchor (NSView view, NSLayoutAttribute attribute) : base (view, attribute) { }
	}
}
