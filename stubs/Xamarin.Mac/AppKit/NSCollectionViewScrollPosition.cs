// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewScrollPosition.
using System;

namespace AppKit
{
	[Flags]
	public enum NSCollectionViewScrollPosition : ulong
	{
		None = 0,
		Top = 1 << 0,
		CenteredVertically = 1 << 1,
		Bottom = 1 << 2,
		NearestHorizontalEdge = 1 << 9,
	}
}
