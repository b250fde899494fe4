// Stand-in for Apple's SystemConfiguration (Xamarin.Mac): NetworkReachabilityFlags.
using System;

namespace SystemConfiguration
{
	[Flags]
	public enum NetworkReachabilityFlags
	{
		Reachable = 2,
	}
}
