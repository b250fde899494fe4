// Stand-in for Apple's Foundation (Xamarin.Mac): NSUrlAuthenticationChallenge.
namespace Foundation
{
	public class NSUrlAuthenticationChallenge
	{
		/// <summary>
		/// Apple's constructor takes more than the protection space.
		/// </summary>
		public NSUrlAuthenticationChallenge(NSUrlProtectionSpace pProtectionSpace)
		{
			ProtectionSpace = pProtectionSpace;
		}

		public NSUrlProtectionSpace ProtectionSpace { get; private set; }
	}
}
