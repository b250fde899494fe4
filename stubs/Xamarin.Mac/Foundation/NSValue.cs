// Stand-in for Apple's Foundation (Xamarin.Mac): NSValue.
namespace Foundation
{
	/// <summary>The base of NSNumber, and a boxed text range (handed to text view change checks).</summary>
	public class NSValue : NSObject
	{
		public NSValue() { }

		public static NSValue FromRange(NSRange range) => new NSValue { RangeValue = range };

		public NSRange RangeValue { get; private set; }
	}
}
