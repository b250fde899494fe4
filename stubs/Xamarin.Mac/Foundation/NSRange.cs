// Stand-in for Apple's Foundation (Xamarin.Mac): NSRange.
using System;

namespace Foundation
{
	public struct NSRange
	{
		public nint Location;
		public nint Length;

		public NSRange (nint start, nint len) { Location = start; Length = len; }

		public static readonly nint NotFound = nint.MaxValue;
	}
}
