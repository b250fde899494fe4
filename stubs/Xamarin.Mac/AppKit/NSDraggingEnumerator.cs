// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingEnumerator.
using System;

namespace AppKit
{
	public delegate void NSDraggingEnumerator (NSDraggingItem draggingItem, nint idx, ref bool stop);
}
