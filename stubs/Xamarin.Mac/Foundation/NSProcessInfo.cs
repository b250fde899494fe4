// Stand-in for Apple's Foundation (Xamarin.Mac): NSProcessInfo.
using System;

namespace Foundation
{
	public class NSProcessInfo : NSObject
	{
		NSProcessInfo () { }

		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo ();

		/// <summary>The version of the system the program runs on (the host's, here).</summary>
		public virtual NSOperatingSystemVersion OperatingSystemVersion {
			get {
				var v = Environment.OSVersion.Version;
				return new NSOperatingSystemVersion (v.Major, Math.Max (v.Minor, 0), Math.Max (v.Build, 0));
			}
		}

		public virtual bool IsOperatingSystemAtLeastVersion (NSOperatingSystemVersion version)
		{
			var v = OperatingSystemVersion;
			if (v.Major != version.Major)
				return v.Major > version.Major;
			if (v.Minor != version.Minor)
				return v.Minor > version.Minor;
			return v.PatchVersion >= version.PatchVersion;
		}
	}
}
