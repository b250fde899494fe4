// Stand-in for Apple's AppKit (Xamarin.Mac): NSBackgroundStyle.
using System;

namespace AppKit
{
	public enum NSBackgroundStyle : long
	{
		Light = 0,
		Dark = 1,
		Raised = 2,
	}
}
