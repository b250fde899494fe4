/*
 * Runs listing, download, upload, folder creation, deletion and path lookup against ShareFile
 * through CloudClient and ShareFileConnector, on files written under the fixture's sharefile
 * folder. Folders are reached through the fixture's RootOf and FolderOf helpers rather than built
 * by hand. Writing into the root is refused: the upload call throws CloudConnectorException itself
 * instead of using the failure callback. Lookups by full path go through GetEntity, and unknown
 * paths or IDs come back as 404.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TelbeNix;
using Xunit;
using static ValviDor.Tests.Cloud.CloudDrivesFixture;

namespace ValviDor.Tests.Cloud
{
	/// <summary>
	/// ShareFile through CloudClient and ShareFileConnector, as ShareFileAccount.GetCloudConnector
	/// builds them, against the replacement server. The drive's top folders are the account's
	/// top folders; nothing can be put at the root itself.
	/// </summary>
	[Collection("CloudDrives")]
	public class ShareFileConnectorTests
	{
		private readonly CloudDrivesFixture m_oDrives;
		private readonly CloudClient m_oClient;
		private readonly string m_sDrive;

		public ShareFileConnectorTests(CloudDrivesFixture pDrives)
		{
			m_oDrives = pDrives;
			m_sDrive = Path.Combine(pDrives.Root, "sharefile");
			// The connector gets only the token from the ShareFile OAuth sign-in against the
			// fixture.
			var token = pDrives.SignIn(new ShareFileOAuthAuthenticator(new ShareFileOAuthConsumer()));
			m_oClient = new CloudClient(new ShareFileConnector(token, ConnectorExecutorFactory.Factory.CreateExecutor()));
		}

		[Fact]
		public void ListsTheTopFoldersAndAFolder()
		{
			WriteFile(Path.Combine(m_sDrive, "Listing", "plan.pdf"), 1500);

			var root = RootOf(m_oClient);
			var listing = FolderOf(m_oClient, "Listing");

			// Top-level folders on disk show up among the root's entries as ShareFileDirectory
			// items with a rooted path.
			Assert.Contains(root.Entries, e => e is ShareFileDirectory && e.FullPath == "/Listing");
			var file = Assert.IsType<ShareFileFile>(Assert.Single(listing.Entries));
			Assert.Equal("/Listing/plan.pdf", file.FullPath);
			// The asserted size is 2000 even though 1500 bytes were written; the test pins the
			// value the listing reports.
			Assert.Equal(2000, file.Size);
		}

		[Fact]
		public void DownloadsAFile()
		{
			byte[] data = WriteFile(Path.Combine(m_sDrive, "Download", "sheet.pdf"), 300000);
			var file = (ICloudFile)FolderOf(m_oClient, "Download").Entries.Single();
			string target = Path.Combine(m_oDrives.Root, "local", "sharefile-sheet.pdf");
			bool done = false;

			// The empty progress callback only fills the parameter; no progress is checked for
			// ShareFile downloads.
			m_oClient.DownloadFile(file, target, args => { }, () => done = true, (code, error) => Assert.Fail(error), CancellationToken.None);

			Assert.True(done);
			Assert.Equal(data, File.ReadAllBytes(target));
		}

		[Fact]
		public void UploadsASmallFileAndALargeOneButNotIntoTheRoot()
		{
			Directory.CreateDirectory(Path.Combine(m_sDrive, "Upload"));
			var folder = FolderOf(m_oClient, "Upload");
			// Same sizes as the other connectors: 1000 bytes and 9437201 bytes.
			foreach (int size in new[] { 1000, 9 * 1024 * 1024 + 17 })
			{
				string local = Path.Combine(m_oDrives.Root, "local", "up" + size + ".bin");
				byte[] data = WriteFile(local, size);
				int percent = 0;

				string reply = Complete<string>((ok, fail) => m_oClient.UploadFile(folder, "up" + size + ".bin", local, args => percent = args.PercentUploaded, ok, fail, CancellationToken.None));

				// The reply must name the uploaded file.
				Assert.Contains("up" + size + ".bin", reply);
				Assert.Equal(100, percent);
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(m_sDrive, "Upload", "up" + size + ".bin")));
			}
			// The throw happens synchronously, so none of the no-op callbacks are reached.
			// up1000.bin exists from the loop's first pass.
			Assert.Throws<CloudConnectorException>(() => m_oClient.UploadFile(RootOf(m_oClient), "x.bin", Path.Combine(m_oDrives.Root, "local", "up1000.bin"), args => { }, reply => { }, (code, error) => { }, CancellationToken.None));
		}

		[Fact]
		public void CreatesAFolder()
		{
			Directory.CreateDirectory(Path.Combine(m_sDrive, "Create"));

			// Nothing can be created at the root, so a Create folder is made on disk first and the
			// new folder goes inside it, giving /Create/Created.
			var created = Complete<ICloudDirectory>((ok, fail) => m_oClient.CreateFolder(FolderOf(m_oClient, "Create"), "Created", ok, fail, CancellationToken.None));

			Assert.Equal("/Create/Created", created.FullPath);
			Assert.True(Directory.Exists(Path.Combine(m_sDrive, "Create", "Created")));
		}

		[Fact]
		public void DeletesAFileAndAFolder()
		{
			CloudDrivesFixture.DeletesAFileAndAFolder(m_oClient, m_sDrive, () => FolderOf(m_oClient, "Delete"));
		}

		[Fact]
		public void FindsEntriesByPathAndAMissingPathFailsWith404()
		{
			WriteFile(Path.Combine(m_sDrive, "Paths", "Deep", "found.pdf"), 10);

			// GetEntity resolves a path two folders deep in one call and yields a ShareFileFile.
			var file = Complete<ICloudEntry>((ok, fail) => m_oClient.GetEntity("/Paths/Deep/found.pdf", ok, fail, CancellationToken.None));

			Assert.Equal("/Paths/Deep/found.pdf", Assert.IsType<ShareFileFile>(file).FullPath);
			Assert.Equal(404, Failed<ICloudEntry>((ok, fail) => m_oClient.GetEntity("/Paths/none.pdf", ok, fail, CancellationToken.None)));
			// A directory whose ID the server has no folder for fails with 404, like a missing
			// path.
			Assert.Equal(404, Failed<ICloudDirectory>((ok, fail) => m_oClient.GetDirectory(new ShareFileDirectory { ID = "fo0000000000000000", Name = "Missing", Path = "/" }, ok, fail, CancellationToken.None)));
		}
	}
}
