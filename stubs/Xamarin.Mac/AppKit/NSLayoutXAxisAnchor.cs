// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutXAxisAnchor.
using System;
using Foundation;

namespace AppKit
{
	public class NSLayoutXAxisAnchor : NSLayoutAnchor<NSLayoutXAxisAnchor>
	{
		internal NSLayoutXAxisAnchor (NSView view, NSLayoutAttribute attribute) : base (view, attribute) { }
	}
}
