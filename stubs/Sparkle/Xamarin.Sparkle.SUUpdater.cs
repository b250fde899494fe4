// Stand-in for Xamarin.Sparkle (the Sparkle updater): SUUpdater.
using System;
using Foundation;

namespace Xamarin.Sparkle
{
	/// <summary>The updater: keeps its settings; a check finds no update, since there is no update feed to reach.</summary>
	public class SUUpdater : NSObject
	{
		static readonly SUUpdater s_shared = new SUUpdater();

		public static SUUpdater SharedUpdater => s_shared;

		public bool AutomaticallyChecksForUpdates { get; set; }

		public NSUrl FeedURL { get; set; }

		public DateTime? LastUpdateCheckDate { get; private set; }

		public void CheckForUpdatesInBackground()
		{
			LastUpdateCheckDate = DateTime.Now;
		}

		[Export("checkForUpdates:")]
		public void CheckForUpdates(NSObject sender)
		{
			LastUpdateCheckDate = DateTime.Now;
			Console.Error.WriteLine("No update found.");
		}
	}
}
