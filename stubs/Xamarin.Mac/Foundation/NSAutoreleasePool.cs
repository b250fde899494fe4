// Stand-in for Apple's Foundation (Xamarin.Mac): NSAutoreleasePool.
namespace Foundation
{
	/// <summary>Memory here is managed by the garbage collector; the pool only marks a scope.</summary>
	public class NSAutoreleasePool : NSObject
	{
	}
}
