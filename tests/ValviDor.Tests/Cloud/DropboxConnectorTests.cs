/*
 * Exercises Dropbox listing, download, upload, folder creation, deletion and error codes through a
 * CloudClient built on DropboxConnectorV2. Each test writes files on disk under the fixture's
 * dropbox folder and then reads them back through the connector. The constructor signs in through
 * the fixture and builds one client per test instance. Calls go through the fixture's Complete or
 * Failed helpers, which turn the success and failure callback pair into a returned result or a
 * failure code. The CloudDrives collection shares one fixture, so xUnit runs these tests one after
 * another against the same drive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TelbeNix;
using TelbeNix.OAuth;
using Xunit;
using static ValviDor.Tests.Cloud.CloudDrivesFixture;

namespace ValviDor.Tests.Cloud
{
	/// <summary>
	/// Dropbox through CloudClient and DropboxConnectorV2, as DropboxAccount.GetCloudConnector
	/// builds them, against the replacement server.
	/// </summary>
	[Collection("CloudDrives")]
	public class DropboxConnectorTests
	{
		private readonly CloudDrivesFixture m_oDrives;
		private readonly CloudClient m_oClient;
		private readonly string m_sDrive;

		public DropboxConnectorTests(CloudDrivesFixture pDrives)
		{
			m_oDrives = pDrives;
			// Files written under this folder appear to the connector under the same relative
			// path: Listing/plan.pdf on disk is listed as /Listing/plan.pdf.
			m_sDrive = Path.Combine(pDrives.Root, "dropbox");
			// The token from the Dropbox OAuth sign-in against the fixture is the only credential
			// the connector receives.
			var token = pDrives.SignIn(new DropboxOAuthAuthenticator(new DropboxOAuthConsumer()));
			m_oClient = new CloudClient(new DropboxConnectorV2(token, ConnectorExecutorFactory.Factory.CreateExecutor()));
		}

		private ICloudDirectory Folder(string pPath)
		{
			// Builds a DropboxDirectory holding only a name and the parent path "/", so this
			// reaches only top-level folders. For "/Download", Path.GetFileName keeps "Download"
			// and drops the leading slash.
			return Complete<ICloudDirectory>((ok, fail) => m_oClient.GetDirectory(new DropboxDirectory { Name = Path.GetFileName(pPath), Path = "/" }, ok, fail, CancellationToken.None));
		}

		[Fact]
		public void ListsTheRootAndAFolder()
		{
			WriteFile(Path.Combine(m_sDrive, "Listing", "plan.pdf"), 1500);

			var root = Complete<ICloudDirectory>((ok, fail) => m_oClient.GetRootDirectory(ok, fail, CancellationToken.None));
			// The folder is taken from the root listing rather than built by hand. This checks
			// that root entries come back as DropboxDirectory items that can be passed straight to
			// GetDirectory.
			var folder = root.Entries.OfType<DropboxDirectory>().Single(e => e.Name == "Listing");
			var listing = Complete<ICloudDirectory>((ok, fail) => m_oClient.GetDirectory(folder, ok, fail, CancellationToken.None));

			var file = Assert.IsType<DropboxFile>(Assert.Single(listing.Entries));
			Assert.Equal("/Listing/plan.pdf", file.FullPath);
			Assert.Equal(1500, file.Size);
			// Each listed file must carry a revision from the server.
			Assert.False(string.IsNullOrEmpty(file.Revision));
		}

		[Fact]
		public void DownloadsAFileWithProgress()
		{
			byte[] data = WriteFile(Path.Combine(m_sDrive, "Download", "sheet.pdf"), 300000);
			var file = (ICloudFile)Folder("/Download").Entries.Single();
			string target = Path.Combine(m_oDrives.Root, "local", "dropbox-sheet.pdf");
			int percent = 0;
			bool done = false;

			// DownloadFile is called directly, not through Complete. The asserts below rely on it
			// having finished and called done before it returns. A failure callback fails the test
			// with the server's message.
			m_oClient.DownloadFile(file, target, args => percent = args.PercentDownloaded, () => done = true, (code, error) => Assert.Fail(error), CancellationToken.None);

			Assert.True(done);
			Assert.Equal(100, percent);
			Assert.Equal(data, File.ReadAllBytes(target));
		}

		[Fact]
		public void UploadsASmallFileAndALargeOneInSessions()
		{
			Directory.CreateDirectory(Path.Combine(m_sDrive, "Upload"));
			var folder = Folder("/Upload");
			// The sizes are 1000 bytes and 9 MiB plus 17 bytes (9437201). The 17 keeps the large
			// size off a whole number of MiB.
			foreach (int size in new[] { 1000, 9 * 1024 * 1024 + 17 })
			{
				string local = Path.Combine(m_oDrives.Root, "local", "up" + size + ".bin");
				byte[] data = WriteFile(local, size);
				var percents = new List<int>();

				string reply = Complete<string>((ok, fail) => m_oClient.UploadFile(folder, "up" + size + ".bin", local, args => percents.Add(args.PercentUploaded), ok, fail, CancellationToken.None));

				// The reply text must report the byte count, for example "size":1000.
				Assert.Contains("\"size\":" + size, reply);
				// Progress must never go down: the list must equal its sorted copy.
				Assert.Equal(percents.OrderBy(p => p), percents);
				Assert.Equal(100, percents.Last());
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(m_sDrive, "Upload", "up" + size + ".bin")));
			}

			// A token the server did not give out (as an expired one) is refused at the session's start.
			var refused = new CloudClient(new DropboxConnectorV2(new OAuthToken { Token = "expired" }, ConnectorExecutorFactory.Factory.CreateExecutor()));
			// Reuses the large file written in the loop above, so this must stay after the loop.
			string large = Path.Combine(m_oDrives.Root, "local", "up" + (9 * 1024 * 1024 + 17) + ".bin");
			// Only the failure callback has to be reached; the code is not checked, and no
			// progress callback is given.
			Failed<string>((ok, fail) => refused.UploadFile(folder, "refused.bin", large, null, ok, fail, CancellationToken.None));
		}

		[Fact]
		public void CreatesAFolder()
		{
			var root = Complete<ICloudDirectory>((ok, fail) => m_oClient.GetRootDirectory(ok, fail, CancellationToken.None));

			var created = Complete<ICloudDirectory>((ok, fail) => m_oClient.CreateFolder(root, "Created", ok, fail, CancellationToken.None));

			Assert.Equal("/Created", created.FullPath);
			Assert.True(Directory.Exists(Path.Combine(m_sDrive, "Created")));
		}

		[Fact]
		public void DeletesAFileAndAFolder()
		{
			CloudDrivesFixture.DeletesAFileAndAFolder(m_oClient, m_sDrive, () => Folder("/Delete"));
		}

		[Fact]
		public void AMissingPathFailsWith404()
		{
			// A folder that isn't on the drive, and a file under such a folder, both report 404.
			Assert.Equal(404, Failed<ICloudDirectory>((ok, fail) => m_oClient.GetDirectory(new DropboxDirectory { Name = "Missing", Path = "/" }, ok, fail, CancellationToken.None)));
			Assert.Equal(404, Failed<ICloudFile>((ok, fail) => m_oClient.GetFile("/Missing/none.pdf", ok, fail, CancellationToken.None)));
		}
	}
}
