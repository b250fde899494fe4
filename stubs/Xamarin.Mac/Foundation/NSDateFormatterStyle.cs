// Stand-in for Apple's Foundation (Xamarin.Mac): NSDateFormatterStyle.
using System;

namespace Foundation
{
	public enum NSDateFormatterStyle : ulong
	{
		None = 0,
		Short = 1,
		Medium = 2,
		Long = 3,
		Full = 4
	}
}
