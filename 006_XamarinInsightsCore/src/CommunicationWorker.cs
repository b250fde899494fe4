/*
 * Sends collected journal data to the collector. QueueCommunication runs one attempt at a time on
 * the thread pool: it first probes the collector, then uploads and deletes the older journals on
 * disk, then posts the current journal's JSON. Posts go to the collector's collected path with the
 * API key as a query parameter, gzipped when the platform supports compressed streams. Failures,
 * including a call made while an attempt is running, come back as a CommunicationResult that
 * carries the exception and the journal.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.InsightsCore.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.InsightsCore.States;
namespace Xamarin.InsightsCore
{
	class CommunicationWorker
	{
		/// <summary>
		/// Matches text that is only whitespace, optionally around "[" and "]", such as "[ ]", so
		/// an empty journal is not posted.
		/// </summary>
		static readonly Regex emptyJournal = new Regex(@"^\s*\[?\s*\]?\s*$");
		const int queueWaitTime = 5000;
		/// <summary>
		/// The collector's base address: a setting (environment variable VALVIDOR_INSIGHTS_COLLECTOR),
		/// by default the local replacement on this machine (stubs/ClientServers).
		/// </summary>
		internal static string CollectorAddress = Environment.GetEnvironmentVariable ("VALVIDOR_INSIGHTS_COLLECTOR") ?? "http://127.0.0.1:5081/api";

		readonly INetworkAvailability networkAvailability;
		bool communicationQueued;
		readonly IWebPoster webPoster;
		readonly string apiKey;

		public bool IsBusy { get { return communicationQueued; } }

		/// <summary>
		/// Creates two separate web posters: one for the network availability probe and one for
		/// uploads.
		/// </summary>
		public CommunicationWorker(string apiKey) : this(apiKey, new NetworkAvailability(Device.PlatformServices.CreateWebPoster()), Device.platformServices.CreateWebPoster()) 
		{}

		public CommunicationWorker(string apiKey ,INetworkAvailability networkAvailability) : this(apiKey, networkAvailability, Device.platformServices.CreateWebPoster ())
		{}

		public CommunicationWorker(string apiKey ,INetworkAvailability networkAvailability, IWebPoster webPoster)
		{
			this.networkAvailability = networkAvailability;
			this.apiKey = apiKey;
			this.webPoster = webPoster;
		}

		public Task<CommunicationResult> QueueCommunication(Journal upstreamedData)
		{
			// A call made while an attempt is running returns an already completed failure and
			// starts nothing.
			if (communicationQueued)
				return Utilities.GetCompletedTask (CommunicationResult.Failure(new Exception ("Communication already queued."), upstreamedData));

			communicationQueued = true;

			return Task.Run(() =>
				{
					CommunicationResult result;
					try
					{
						result = AttemptCommunication(upstreamedData);
					}
					catch(Exception exception)
					{
						result = CommunicationResult.Failure(exception, upstreamedData);
					}
					// Cleared after the attempt whether it succeeded or threw, so IsBusy stays
					// true for the whole run.
					communicationQueued = false;
					return result;
				});
		}

		void SendData(string data)
		{
			if (string.IsNullOrWhiteSpace (data) || emptyJournal.IsMatch(data))
				return;
			if(Device.PlatformServices.IsCompressedStreamSupported()) {
				using(var ms = new MemoryStream()) {
					var compressor = Device.PlatformServices.GetCompressedStream(ms, CompressionMode.Compress);
					var buffer = System.Text.Encoding.UTF8.GetBytes(data);
					compressor.Write(buffer, 0, buffer.Length);
					compressor.Flush();
					// Skips disposal when the platform returned ms itself, which the using block
					// disposes.
					if (compressor != ms)
						compressor.Dispose ();
					// GZip here only labels the bytes; they were already compressed above.
					SendData(ms.ToArray (), CompressionType.GZip);
				}
			} else {
				var endpoint = string.Format("{0}/{1}?apikey={2}", CollectorAddress, "collected", apiKey);
				webPoster.WebPostString (endpoint, data, CompressionType.None);
			}
		}

		void SendData (byte[] data, CompressionType compressionType)
		{
			// An empty file sends nothing, but SendOldJournals still deletes it.
			if (data.Length < 1)
				return;
			var endpoint = string.Format("{0}/{1}?apikey={2}", CollectorAddress, "collected", apiKey);
			webPoster.WebPostBytes(endpoint, data, compressionType);
		}

		/// <returns><c>true</c>, if all old journals were sent and deleted successfully, <c>false</c> otherwise.</returns>
		public bool SendOldJournals(string skipJournalFilename)
		{
			if (!networkAvailability.IsActive)
				return false;
			JournalFilenameMangler journalInfo;
			// Takes the oldest journal on each pass and deletes it afterwards, so the loop ends
			// when none remain. The current journal's file is deleted without being sent, because
			// its data is posted fresh afterwards.
			while((journalInfo = JournalManager.GetOldestJournalFilenameFromConfigDirectory (apiKey)) != null)
			{
				if (journalInfo.JournalName != skipJournalFilename)
				{
					// Stops between files when connectivity drops, leaving the unsent journals on
					// disk for a later attempt. A send that throws also exits before the delete,
					// and QueueCommunication turns that into a failure.
					if (!networkAvailability.IsActive)
						return false;
					Device.PlatformServices.LogDebug ("sending old data to insights: " + journalInfo.JournalName);
					var data = IOWriter.ReadRawDiskImage (journalInfo.JournalName);
					// The file name decides the label: a ".gz" ending is posted as gzip, anything
					// else as plain.
					SendData (data, journalInfo.JournalName.EndsWith(".gz") ? CompressionType.GZip : CompressionType.None);
				}
				JournalManager.DeleteJournal (journalInfo.JournalName);
			}
			return true;
		}

		CommunicationResult AttemptCommunication (Journal upstreamedData)
		{
			networkAvailability.TestCommunication(CollectorAddress);
			// Connectivity is checked again after the old journals, so a drop during them fails
			// the attempt before the fresh data is posted.
			if(networkAvailability.IsActive && SendOldJournals(upstreamedData.JournalName) && networkAvailability.IsActive)
			{
				try {
					Device.PlatformServices.LogDebug ("sending fresh data to insights: " + upstreamedData.JournalName);
					SendData (upstreamedData.JsonRepresentation);
				} catch (Exception exception) {
					return CommunicationResult.Failure (exception, upstreamedData);
				}
				Device.PlatformServices.LogDebug("Data sent without exception");
				return CommunicationResult.Success ();
			}
			// The availability check's reason text becomes the failure message.
			return CommunicationResult.Failure (new Exception (networkAvailability.IsActiveReason), upstreamedData);
		}

		#region Nested type: CommunicationResult

		public struct CommunicationResult
		{
			public Exception Exception;
			public Journal QueuedJournal;

			public static CommunicationResult Failure(Exception failure, Journal journal)
			{
				return new CommunicationResult{Exception = failure, QueuedJournal = journal};
			}

			public static CommunicationResult Success()
			{
				// A success is a result whose Exception and QueuedJournal are both null.
				return new CommunicationResult ();
			}
		}
		#endregion
	}
}
