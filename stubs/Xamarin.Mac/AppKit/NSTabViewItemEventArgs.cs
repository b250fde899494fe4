// Stand-in for Apple's AppKit (Xamarin.Mac): NSTabViewItemEventArgs.
using System;

namespace AppKit
{
	public class NSTabViewItemEventArgs : EventArgs
	{
		public NSTabViewItemEventArgs (NSTabViewItem item) { Item = item; }

		public NSTabViewItem Item { get; }
	}
}
