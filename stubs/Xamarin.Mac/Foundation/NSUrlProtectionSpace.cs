// Stand-in for Apple's Foundation (Xamarin.Mac): NSUrlProtectionSpace.
namespace Foundation
{
	public class NSUrlProtectionSpace
	{
		/// <summary>
		/// Apple's constructor takes host, port, protocol, realm and method, not a trust.
		/// </summary>
		public NSUrlProtectionSpace(string pHost, Security.SecTrust pServerSecTrust)
		{
			Host = pHost;
			ServerSecTrust = pServerSecTrust;
		}

		public string Host { get; private set; }

		public Security.SecTrust ServerSecTrust { get; private set; }
	}
}
