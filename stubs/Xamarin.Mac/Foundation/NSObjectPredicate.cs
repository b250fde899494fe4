// Stand-in for Apple's Foundation (Xamarin.Mac): NSObjectPredicate.
namespace Foundation
{
	public delegate bool NSObjectPredicate(NSObject sender);
}
