// Stand-in for Apple's Foundation (Xamarin.Mac): NSProcessInfo.
using System;

namespace Foundation
{
	public class NSProcessInfo : NSObject
	{
		static readonly NSProcessInfo s_info = new NSProcessInfo ();

		public static NSProcessInfo ProcessInfo => s_info;

		/// <summary>The host's operating system description.</summary>
		public string OperatingSystemVersionString => Environment.OSVersion.VersionString;
	}
}
