// Stand-in for Apple's Security framework (Xamarin.Mac): SecTrustResult.
namespace Security
{
	public enum SecTrustResult
	{
		Unspecified,
		Proceed
	}
}
