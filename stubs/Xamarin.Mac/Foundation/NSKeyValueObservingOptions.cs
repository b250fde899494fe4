// Stand-in for Apple's Foundation (Xamarin.Mac): NSKeyValueObservingOptions.
using System;

namespace Foundation
{
	[Flags]
	public enum NSKeyValueObservingOptions : ulong
	{
		New = 1,
		Old = 2,
		OldNew = 3,
		Initial = 4,
		Prior = 8,
	}
}
