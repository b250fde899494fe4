// Stand-in for Apple's AppKit (Xamarin.Mac): NSEdgeInsets.
using System;

namespace AppKit
{
	public struct NSEdgeInsets
	{
		public nfloat Top, Left, Bottom, Right;

		public NSEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top; Left = left; Bottom = bottom; Right = right;
		}
	}
}
