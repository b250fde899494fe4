// Stand-in for Apple's AppKit (Xamarin.Mac): NSMenu.
using System;
using Foundation;

namespace AppKit
{
	public class NSMenu : NSObject
	{
		public NSMenu () { }
	}
}
