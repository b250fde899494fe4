/*
 * Runs the Insights client against a local Collector server. A tracked event must be posted after
 * any journal already in the folder, and that journal is then deleted. A journal that cannot be
 * posted stays on disk as a gzip file and is sent first on the next Track. The network check
 * passes only at an address that answers its ping.
 */
using System;
using System.IO;
using System.Linq;
using ClientServers;
using Xamarin;
using Xamarin.InsightsCore;
using Xunit;

namespace ValviDor.Tests.Clients
{
	// One class: NetworkAvailability and the journal folder are static state.
	public class InsightsTests
	{
		[Fact]
		public void TrackedEventIsPostedAfterTheOldJournalWhichIsDeleted()
		{
			var folder = Directory.CreateTempSubdirectory("insights").FullName;
			// This old journal carries the same key as Initialize below, and the test expects it
			// to be posted first and then removed from disk.
			var oldJournal = "XamarinInsightsJournalv2-100-testkey-abc.json";
			File.WriteAllText(Path.Combine(folder, oldJournal), "[{\"Endpoint\":\"old\"}]");
			using (var collector = new Collector(0))
			{
				// CollectorAddress is static, so each test points it at its own collector before
				// calling Initialize.
				CommunicationWorker.CollectorAddress = collector.BaseAddress;
				Insights.Initialize("testkey", "1.0", "tests", folder, true);
				Insights.Track("Opened", null);

				// The test expects the journals in the order they were sent, each keyed by the API
				// key.
				var journals = collector.Journals;
				Assert.Equal(2, journals.Count);
				Assert.Equal("[{\"Endpoint\":\"old\"}]", journals[0].Value);
				Assert.Contains("\"Endpoint\":\"track\"", journals[1].Value);
				Assert.Contains("Opened", journals[1].Value);
				Assert.Equal("testkey", journals[1].Key);
				Assert.False(File.Exists(Path.Combine(folder, oldJournal)));
			}
		}

		[Fact]
		public void JournalNotPostedIsKeptOnDiskAndSentFirstNextTime()
		{
			var folder = Directory.CreateTempSubdirectory("insights").FullName;
			int port;
			// Port 0 picks a free port, and disposing the collector at once leaves that port known
			// but with nothing listening, so the first Track cannot post.
			using (var down = new Collector(0))
				port = down.Port;
			CommunicationWorker.CollectorAddress = "http://127.0.0.1:" + port + "/api";
			Insights.Initialize("offlinekey", "1.0", "tests", folder, true);
			Insights.Track("WhileOffline", null);
			// The failed post leaves exactly one gzip journal for this key in the folder.
			Assert.Single(Directory.GetFiles(folder, "XamarinInsightsJournalv2-*-offlinekey-*.json.gz"));

			// A new collector on the same port brings the address back, so the next Track must
			// send the stored journal ahead of its own.
			using (var collector = new Collector(port))
			{
				Insights.Track("WhenOnline", null);

				var journals = collector.Journals;
				Assert.Equal(2, journals.Count);
				Assert.Contains("WhileOffline", journals[0].Value);
				Assert.Contains("WhenOnline", journals[1].Value);
				// Both journals were posted, so nothing is left in the folder.
				Assert.Empty(Directory.GetFiles(folder));
			}
		}

		[Fact]
		public void NetworkCheckFailsWithoutPong()
		{
			using (var collector = new Collector(0))
			{
				var network = new NetworkAvailability(new WebPoster45());
				// Root is expected not to answer the ping, so the check fails and records why;
				// BaseAddress answers, so the same check passes.
				Assert.False(network.TestCommunication(collector.Root));
				Assert.Equal("Network state is disabled. Can not ping webapi", network.IsActiveReason);
				Assert.True(network.TestCommunication(collector.BaseAddress));
			}
		}
	}
}
