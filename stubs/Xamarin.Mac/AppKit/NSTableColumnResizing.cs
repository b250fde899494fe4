// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableColumnResizing.
using System;

namespace AppKit
{
	[Flags]
	public enum NSTableColumnResizing : ulong
	{
		None = 0,
		Autoresizing = 1,
		UserResizingMask = 2,
	}
}
