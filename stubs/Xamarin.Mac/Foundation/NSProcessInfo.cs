// Stand-in for Apple's Foundation (Xamarin.Mac): NSProcessInfo and NSOperatingSystemVersion.
using System;

namespace Foundation
{
	/// <summary>The running process: its arguments, environment and the host system's version.</summary>
	public class NSProcessInfo : NSObject
	{
		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

		public string[] Arguments => Environment.GetCommandLineArgs();

		public nint ProcessorCount => System.Environment.ProcessorCount;

		/// <summary>
		/// This reports the memory the garbage collector may use, which a heap limit or container
		/// can set below the physical memory that Foundation reports.
		/// </summary>
		public ulong PhysicalMemory => (ulong)GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;

		public string OperatingSystemName => System.Environment.OSVersion.Platform.ToString();

		public string OperatingSystemVersionString => System.Environment.OSVersion.VersionString;

		public NSOperatingSystemVersion OperatingSystemVersion
		{
			get
			{
				var v = System.Environment.OSVersion.Version;
				return new NSOperatingSystemVersion(v.Major, v.Minor, Math.Max(v.Build, 0));
			}
		}

		public bool IsOperatingSystemAtLeastVersion(NSOperatingSystemVersion version) => OperatingSystemVersion.CompareTo(version) >= 0;
	}

	public struct NSOperatingSystemVersion : IComparable<NSOperatingSystemVersion>
	{
		public nint Major;
		public nint Minor;
		public nint PatchVersion;

		public NSOperatingSystemVersion(nint major, nint minor, nint patchVersion)
		{
			Major = major;
			Minor = minor;
			PatchVersion = patchVersion;
		}

		public int CompareTo(NSOperatingSystemVersion other)
		{
			if (Major != other.Major) return Major.CompareTo(other.Major);
			if (Minor != other.Minor) return Minor.CompareTo(other.Minor);
			return PatchVersion.CompareTo(other.PatchVersion);
		}

		public override string ToString() => Major + "." + Minor + "." + PatchVersion;
	}
}
