// Stand-in for Apple's Foundation (Xamarin.Mac): NSUrlCredential.
namespace Foundation
{
	public class NSUrlCredential
	{
		private NSUrlCredential(Security.SecTrust pTrust)
		{
			Trust = pTrust;
		}

		public Security.SecTrust Trust { get; private set; }

		public static NSUrlCredential FromTrust(Security.SecTrust pTrust)
		{
			return new NSUrlCredential(pTrust);
		}
	}
}
