// Stand-in for Apple's SystemConfiguration (Xamarin.Mac): NetworkReachability.
using System;
using System.Net;

namespace SystemConfiguration
{
	public class NetworkReachability
	{
		readonly string m_host;

		/// <summary>The name may be a host name or a whole address; its host part is what is checked.</summary>
		public NetworkReachability (string name)
		{
			m_host = Uri.TryCreate (name, UriKind.Absolute, out var uri) ? uri.Host : name;
		}

		/// <summary>Reachable when the host name resolves on this machine; nothing is sent to the host.</summary>
		public void GetFlags (out NetworkReachabilityFlags flags)
		{
			flags = 0;
			try {
				if (!string.IsNullOrEmpty (m_host) && Dns.GetHostAddresses (m_host).Length > 0)
					flags = NetworkReachabilityFlags.Reachable;
			} catch (Exception) {
			}
		}
	}
}
