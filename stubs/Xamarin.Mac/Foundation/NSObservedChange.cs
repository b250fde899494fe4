// Stand-in for Apple's Foundation (Xamarin.Mac): NSObservedChange.
namespace Foundation
{
	/// <summary>A key-value change as an observer block gets it.</summary>
	public class NSObservedChange
	{
		public NSObservedChange(NSObject newValue, NSObject oldValue)
		{
			NewValue = newValue;
			OldValue = oldValue;
		}

		public NSObject NewValue { get; }

		public NSObject OldValue { get; }

		public bool IsPrior => false;
	}
}
