// Stand-in for Apple's Foundation (Xamarin.Mac): NSUrlSessionAuthChallengeDisposition.
namespace Foundation
{
	public enum NSUrlSessionAuthChallengeDisposition
	{
		UseCredential
	}
}
