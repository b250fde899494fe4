/*
 * Exercises Box through CloudClient against the replacement server the shared fixture starts, with
 * files placed straight into the drive's folder on disk. Each test uses its own folder name
 * because the drive is shared by the whole collection and is not cleaned between tests. The
 * constructor runs per test, so every test signs in again and builds a fresh client. Complete and
 * Failed turn the connector's callbacks into a result or a status code, failing the test when the
 * other callback runs.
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
	/// Box through CloudClient and BoxConnector, as BoxAccount.GetCloudConnector builds them,
	/// against the replacement server.
	/// </summary>
	[Collection("CloudDrives")]
	public class BoxConnectorTests
	{
		private readonly CloudDrivesFixture m_oDrives;
		private readonly CloudClient m_oClient;
		private readonly string m_sDrive;

		public BoxConnectorTests(CloudDrivesFixture pDrives)
		{
			m_oDrives = pDrives;
			// Files written under this folder are what the server serves as the Box drive.
			m_sDrive = Path.Combine(pDrives.Root, "box");
			var token = pDrives.SignIn(new BoxOAuthAuthenticator(new BoxConsumer()));
			m_oClient = new CloudClient(new BoxConnector(token, ConnectorExecutorFactory.Factory.CreateExecutor()));
		}

		[Fact]
		public void ListsTheRootAndAFolder()
		{
			WriteFile(Path.Combine(m_sDrive, "Listing", "plan.pdf"), 1500);

			var root = RootOf(m_oClient);
			var listing = FolderOf(m_oClient, "Listing");

			Assert.Equal("/", root.FullPath);
			Assert.Contains(root.Entries, e => e is BoxDirectory && e.FullPath == "/Listing");
			// Listing holds only the one file written above, so Single proves no stray entries are
			// listed.
			var file = Assert.IsType<BoxFile>(Assert.Single(listing.Entries));
			Assert.Equal("/Listing/plan.pdf", file.FullPath);
			Assert.Equal(1500, file.Size);
		}

		[Fact]
		public void DownloadsAFileThroughTheRedirect()
		{
			// At 300000 bytes the download reports progress before the last step, which should end
			// at 100.
			byte[] data = WriteFile(Path.Combine(m_sDrive, "Download", "sheet.pdf"), 300000);
			var file = (ICloudFile)FolderOf(m_oClient, "Download").Entries.Single();
			string target = Path.Combine(m_oDrives.Root, "local", "box-sheet.pdf");
			int percent = 0;
			bool done = false;

			m_oClient.DownloadFile(file, target, args => percent = args.PercentDownloaded, () => done = true, (code, error) => Assert.Fail(error), CancellationToken.None);

			Assert.True(done);
			Assert.Equal(100, percent);
			Assert.Equal(data, File.ReadAllBytes(target));
		}

		[Fact]
		public void DownloadsAFileWithoutIDByItsPathAndAMissingOneFailsWith404()
		{
			byte[] data = WriteFile(Path.Combine(m_sDrive, "NoID", "found.pdf"), 100);
			string target = Path.Combine(m_oDrives.Root, "local", "box-noid.pdf");

			// The file carries no ID, so it can be found only by walking Path and Name; a name not
			// in that folder gives 404.
			Complete<object>((ok, fail) => m_oClient.DownloadFile(new BoxFile { Name = "found.pdf", Path = "/NoID" }, target, null, () => ok(null), fail, CancellationToken.None));

			Assert.Equal(data, File.ReadAllBytes(target));
			Assert.Equal(404, Failed<object>((ok, fail) => m_oClient.DownloadFile(new BoxFile { Name = "none.pdf", Path = "/NoID" }, target, null, () => ok(null), fail, CancellationToken.None)));
		}

		[Fact]
		public void DownloadsByAPathWhoseLastFolderNameAlsoStandsOnTheWay()
		{
			// The decoy at /Twin is 50 bytes and the wanted file 70; WriteFile seeds its bytes
			// with the size, so the contents differ and the assertion shows the whole path was
			// followed rather than the first folder named Twin.
			WriteFile(Path.Combine(m_sDrive, "Twin", "found.pdf"), 50);
			byte[] data = WriteFile(Path.Combine(m_sDrive, "Twin", "Mid", "Twin", "found.pdf"), 70);
			string target = Path.Combine(m_oDrives.Root, "local", "box-twin.pdf");

			Complete<object>((ok, fail) => m_oClient.DownloadFile(new BoxFile { Name = "found.pdf", Path = "/Twin/Mid/Twin" }, target, null, () => ok(null), fail, CancellationToken.None));

			Assert.Equal(data, File.ReadAllBytes(target));
		}

		[Fact]
		public void DownloadsAFileAtTheRootByItsPath()
		{
			byte[] data = WriteFile(Path.Combine(m_sDrive, "rootfile.pdf"), 33);
			string target = Path.Combine(m_oDrives.Root, "local", "box-root.pdf");

			// A Path of "/" means the file sits directly in the root.
			Complete<object>((ok, fail) => m_oClient.DownloadFile(new BoxFile { Name = "rootfile.pdf", Path = "/" }, target, null, () => ok(null), fail, CancellationToken.None));

			Assert.Equal(data, File.ReadAllBytes(target));
		}

		[Fact]
		public void UploadsASmallFileAndALargeOne()
		{
			Directory.CreateDirectory(Path.Combine(m_sDrive, "Upload"));
			var folder = RootOf(m_oClient).Entries.Single(e => e.Name == "Upload");
			// 9 * 1024 * 1024 + 17 = 9437201 bytes; each size is uploaded into the same folder
			// under its own name.
			foreach (int size in new[] { 1000, 9 * 1024 * 1024 + 17 })
			{
				string local = Path.Combine(m_oDrives.Root, "local", "up" + size + ".bin");
				byte[] data = WriteFile(local, size);
				int percent = 0;

				string reply = Complete<string>((ok, fail) => m_oClient.UploadFile(folder, "up" + size + ".bin", local, args => percent = args.PercentUploaded, ok, fail, CancellationToken.None));

				// The server's reply JSON is expected to report the uploaded size.
				Assert.Contains("\"size\":" + size, reply);
				Assert.Equal(100, percent);
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(m_sDrive, "Upload", "up" + size + ".bin")));
			}
		}

		[Fact]
		public void UploadFailsWhenTheParentCannotBeFetchedAndGoesIntoAParentThatIsNoBoxDirectory()
		{
			Directory.CreateDirectory(Path.Combine(m_sDrive, "UploadPlain"));
			var folder = RootOf(m_oClient).Entries.Single(e => e.Name == "UploadPlain");
			string local = Path.Combine(m_oDrives.Root, "local", "plain.bin");
			byte[] data = WriteFile(local, 500);

			// ID 12345 names no folder on the server, so fetching the parent fails with 404.
			Assert.Equal(404, Failed<string>((ok, fail) => m_oClient.UploadFile(new BoxDirectory { ID = "12345", Name = "Missing", Path = "/" }, "plain.bin", local, args => { }, ok, fail, CancellationToken.None)));
			// A plain CloudFileEntry marked as a directory, with the real folder's ID, is still
			// accepted as the parent.
			string reply = Complete<string>((ok, fail) => m_oClient.UploadFile(new CloudFileEntry { ID = folder.ID, Name = "UploadPlain", Path = "/", IsDirectory = true }, "plain.bin", local, args => { }, ok, fail, CancellationToken.None));

			Assert.Contains("\"size\":500", reply);
			Assert.Equal(data, File.ReadAllBytes(Path.Combine(m_sDrive, "UploadPlain", "plain.bin")));
		}

		[Fact]
		public void CreatesAFolder()
		{
			var created = Complete<ICloudDirectory>((ok, fail) => m_oClient.CreateFolder(RootOf(m_oClient), "Created", ok, fail, CancellationToken.None));

			Assert.Equal("/Created", created.FullPath);
			Assert.True(Directory.Exists(Path.Combine(m_sDrive, "Created")));
			// Creating the same name a second time is expected to fail with 409.
			Assert.Equal(409, Failed<ICloudDirectory>((ok, fail) => m_oClient.CreateFolder(RootOf(m_oClient), "Created", ok, fail, CancellationToken.None)));
		}

		[Fact]
		public void DeletesAFileAndAFolder()
		{
			// The helper writes a file and a folder under Delete, removes both through the client
			// and checks the folder is empty on disk.
			CloudDrivesFixture.DeletesAFileAndAFolder(m_oClient, m_sDrive, () => FolderOf(m_oClient, "Delete"));
		}

		[Fact]
		public void FindsEntriesByPathAndAMissingPathFailsWith404()
		{
			WriteFile(Path.Combine(m_sDrive, "Paths", "Deep", "found.pdf"), 10);

			var file = Complete<ICloudFile>((ok, fail) => m_oClient.GetFile("/Paths/Deep/found.pdf", ok, fail, CancellationToken.None));
			// GetEntity on a folder path is expected to give a BoxDirectory, not a file.
			var folder = Complete<ICloudEntry>((ok, fail) => m_oClient.GetEntity("/Paths/Deep", ok, fail, CancellationToken.None));

			Assert.Equal("/Paths/Deep/found.pdf", file.FullPath);
			Assert.Equal("/Paths/Deep", Assert.IsType<BoxDirectory>(folder).FullPath);
			Assert.Equal(404, Failed<ICloudFile>((ok, fail) => m_oClient.GetFile("/Paths/none.pdf", ok, fail, CancellationToken.None)));
			// An unknown folder ID fails with 404 when listed.
			Assert.Equal(404, Failed<ICloudDirectory>((ok, fail) => m_oClient.GetDirectory(new BoxDirectory { ID = "12345", Name = "Missing", Path = "/" }, ok, fail, CancellationToken.None)));
		}
	}
}
