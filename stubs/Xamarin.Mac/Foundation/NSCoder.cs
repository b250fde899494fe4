// Stand-in for Apple's Foundation (Xamarin.Mac): NSCoder.
namespace Foundation
{
	/// <summary>Only passed to the (NSCoder) constructors the project declares; nothing encodes or decodes.</summary>
	public class NSCoder : NSObject
	{
		public NSCoder() { }
	}
}
