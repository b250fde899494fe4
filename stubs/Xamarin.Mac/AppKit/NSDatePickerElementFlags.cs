// Stand-in for Apple's AppKit (Xamarin.Mac): NSDatePickerElementFlags.
using System;

namespace AppKit
{
	[Flags]
	public enum NSDatePickerElementFlags : ulong
	{
		HourMinute = 0x000c,
		HourMinuteSecond = 0x000e,
		TimeZone = 0x0010,
		YearMonthDate = 0x00c0,
		YearMonthDateDay = 0x00e0,
		Era = 0x0100,
	}
}
