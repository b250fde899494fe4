// Stand-in for Apple's Foundation (Xamarin.Mac): NSOperatingSystemVersion.
using System;

namespace Foundation
{
	public struct NSOperatingSystemVersion
	{
		public nint Major;
		public nint Minor;
		public nint PatchVersion;

		public NSOperatingSystemVersion (nint major, nint minor, nint patchVersion)
		{
			Major = major;
			Minor = minor;
			PatchVersion = patchVersion;
		}
	}
}
