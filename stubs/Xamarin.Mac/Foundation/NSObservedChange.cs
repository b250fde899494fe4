// Stand-in for Apple's Foundation (Xamarin.Mac): NSObservedChange.
using System;

namespace Foundation
{
	public class NSObservedChange
	{
		public NSObservedChange(NSObject newValue)
		{
			NewValue = newValue;
		}

		public NSObject NewValue { get; }
	}
}
