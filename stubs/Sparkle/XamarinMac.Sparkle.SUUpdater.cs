// Stand-in for XamarinMac.Sparkle (the Sparkle updater): SUUpdater.
using System;
using Foundation;

namespace XamarinMac.Sparkle
{
	/// <summary>The updater: keeps its setting; a check finds no update, since there is no update feed to reach.</summary>
	public class SUUpdater : NSObject
	{
		static readonly SUUpdater s_shared = new SUUpdater();

		public static SUUpdater SharedUpdater => s_shared;

		public bool AutomaticallyChecksForUpdates { get; set; }

		public void CheckForUpdatesInBackground()
		{
		}

		[Export("checkForUpdates:")]
		public void CheckForUpdates(NSObject sender)
		{
			Console.Error.WriteLine("No update found.");
		}
	}
}
