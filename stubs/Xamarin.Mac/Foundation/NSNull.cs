// Stand-in for Apple's Foundation (Xamarin.Mac): NSNull.
namespace Foundation
{
	public class NSNull : NSObject
	{
		public static readonly NSNull Null = new NSNull();

		NSNull() { }
	}
}
