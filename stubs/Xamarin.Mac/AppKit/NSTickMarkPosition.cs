// Stand-in for Apple's AppKit (Xamarin.Mac): NSTickMarkPosition.
using System;

namespace AppKit
{
	public enum NSTickMarkPosition : long
	{
		Below = 0,
		Above = 1,
		Left = 1,
		Right = 0,
	}
}
