using System;
using System.Collections.Generic;
using Xamarin.InsightsCore;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;

namespace Xamarin
{
	/// <summary>
	/// The program's front to the telemetry core: every call puts one ApiBlob into the journal and
	/// hands the journal to the CommunicationWorker, which posts it to the collector after any older
	/// journals. A journal that cannot be posted is saved to disk and goes first with the next post.
	/// Calls made before Initialize are ignored.
	/// </summary>
	public static class Insights
	{
		public enum Severity
		{
			Warning,
			Error,
			Critical
		}

		const int apiRevision = 1;
		static readonly object lockObj = new object ();
		static string apiKey;
		static string appVersion;
		static string appName;
		static string userId;
		static bool waitForSend;
		static Journal journal;
		static CommunicationWorker worker;

		public static bool IsInitialized { get { return worker != null; } }

		/// <summary>
		/// journalFolder: where journals are kept (null: the default folder). waitForSend: each call
		/// returns only once its journal was posted or saved.
		/// </summary>
		public static void Initialize(string apiKey, string appVersion, string appName, string journalFolder, bool waitForSend)
		{
			if (string.IsNullOrEmpty (apiKey))
				throw new InvalidInitialization ("An API key is needed.");
			lock (lockObj) {
				if (journalFolder != null)
					Device.PlatformServices.Folder = journalFolder;
				Insights.apiKey = apiKey;
				Insights.appVersion = appVersion;
				Insights.appName = appName;
				Insights.waitForSend = waitForSend;
				journal = new Journal (apiKey);
				worker = new CommunicationWorker (apiKey);
			}
			// An empty journal posts nothing itself, but sends the journals left from earlier runs.
			Send ();
		}

		public static void Identify(string uid, string key, string value)
		{
			userId = uid;
			Add ("identify", new Dictionary<string, object> { { key, value } });
		}

		public static void Track(string trackIdentifier, IDictionary<string, string> table = null)
		{
			Add ("track", new Dictionary<string, object> { { "Event", trackIdentifier }, { "Data", table } });
		}

		/// <summary>
		/// A critical report goes to the "crash" endpoint, the others to "report".
		/// </summary>
		public static void Report(Exception exception, IDictionary<string, string> extraData, Severity warningLevel)
		{
			Add (warningLevel == Severity.Critical ? "crash" : "report", new Dictionary<string, object> {
				{ "Severity", warningLevel },
				{ "Exception", exception == null ? null : exception.GetType ().FullName },
				{ "Message", exception == null ? null : exception.Message },
				{ "StackTrace", exception == null ? null : exception.StackTrace },
				{ "Data", extraData }
			});
		}

		static void Add(string endpoint, Dictionary<string, object> data)
		{
			lock (lockObj) {
				if (!IsInitialized)
					return;
				data ["User"] = userId;
				data ["AppName"] = appName;
				data ["AppVersion"] = appVersion;
				journal.Enqueue (new ApiBlob (endpoint, new Envelope (apiRevision, data)));
			}
			Send ();
		}

		static void Send()
		{
			Journal sending;
			CommunicationWorker sender;
			lock (lockObj) {
				sending = journal;
				sender = worker;
				journal = new Journal (apiKey);
			}
			var task = sender.QueueCommunication (sending).ContinueWith (done => {
				var result = done.Result;
				if (result.Exception != null) {
					Device.PlatformServices.LogDebug ("journal not posted, saved: " + result.Exception.Message);
					result.QueuedJournal.Close ();
				}
			});
			if (waitForSend)
				task.Wait ();
		}
	}
}
