/*
 * Reports machine and app facts for analytics from AppKit and Foundation: screens, OS name,
 * version and locale, memory, cores and bundle version, with fixed values where no lookup is done.
 * Static members persist a user ID and session counter in ApplePreferences.Keg, logging failures
 * through PDFUtil.Report instead of throwing.
 */
using System;

using Foundation;
using AppKit;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Util;

namespace ElriLio.Utilities
{
	public class MacAnalyticsEnvironmentProvider : IAnalyticsEnvironmentProvider
	{
		/// <summary>
		/// Decimal gigabyte, so memory figures truncate: 17179869184 bytes gives 17.
		/// </summary>
		private const int GB = 1000000000;

		public string GetArchitectureShortString()
		{
			return "64";
		}

		public int GetNumberScreens()
		{
			return NSScreen.Screens.Length;
		}

		public string GetPlatform()
		{
			return "macOS";
		}

		public string GetDotNetVersion()
		{
			return "NA";
		}

		public string GetOperatingSystemString()
		{
			return NSProcessInfo.ProcessInfo.OperatingSystemName;
		}

		public string GetOperatingSystemVersion()
		{
			return NSProcessInfo.ProcessInfo.OperatingSystemVersionString;
		}

		public string GetOperatingSystemLocale()
		{
			return NSLocale.CurrentLocale.CountryCode;
		}

		public string GetApplicationLocale()
		{
			return NSLocale.CurrentLocale.LanguageCode;
		}

		public int GetScreenDpi()
		{
			return -1;
		}

		public int GetScreenScale()
		{
			// The cast truncates the scale factor, e.g. 2.0 gives 2.
			return (int)NSScreen.MainScreen.BackingScaleFactor;
		}

		public string GetScreenResolution()
		{
			return $"{NSScreen.MainScreen.Frame.Width}x{NSScreen.MainScreen.Frame.Height}";
		}

		public int GetTotalSystemMemory()
		{
			return (int)(NSProcessInfo.ProcessInfo.PhysicalMemory / GB);
		}

		public int GetAvailableSystemMemory()
		{
			return (int)(NSProcessInfo.ProcessInfo.PhysicalMemory / GB);
		}

		public int GetNumCores()
		{
			return (int)NSProcessInfo.ProcessInfo.ProcessorCount;
		}

		public string GetApplicationVersion(string productVersion, string productBuildNumber)
		{
			// Both arguments are ignored; the version comes from the main bundle's
			// CFBundleShortVersionString.
			return NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"].ToString();
		}

		public static bool IsAnalyticsInternalUser
		{
			get
			{
				return ApplePreferences.Keg.AnalyticsInternalUser;
			}
		}

		public static string AnalyticsUserId
		{
			get
			{
				try
				{
					// An empty stored ID gets a new GUID, so the ID is created on first read and
					// kept after that.
					if (ApplePreferences.Keg.AnalyticsUserId == string.Empty)
					{
						ApplePreferences.Keg.AnalyticsUserId = Guid.NewGuid().ToString();
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err("AnalyticsUserId", ex);
				}
				// Returned even after a failure, so the caller gets whatever value is stored.
				return ApplePreferences.Keg.AnalyticsUserId;
			}
		}

		/// <summary>
		/// Reads the stored counter, adds one and saves it: 5 becomes 6. If reading fails, 1 is
		/// returned.
		/// </summary>
		public static int AnalyticsIncrementSessionId()
		{
			var sessionId = 1;
			try
			{
				sessionId = ApplePreferences.Keg.AnalyticsSessionId;
				sessionId++;
				ApplePreferences.Keg.AnalyticsSessionId = sessionId;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err("AnalyticsIncrementSessionId", ex);
			}
			return sessionId;
		}
	}
}
