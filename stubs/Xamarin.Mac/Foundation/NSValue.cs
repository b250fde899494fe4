// Stand-in for Apple's Foundation (Xamarin.Mac): NSValue.
namespace Foundation
{
	/// <summary>Only the base of NSNumber here: nothing boxes a geometry value.</summary>
	public class NSValue : NSObject
	{
		public NSValue() { }
	}
}
