/*
 * Checks WebDAV listing, download, upload, folder creation, deletion and failures through
 * CloudClient and WebDAVConnector. The connector points at the fixture server's /dav address, and
 * files are placed under the fixture's webdav folder. Credentials are a NetworkCredential made
 * from the fixture's user and a given password. Because of that, Connect can build a second client
 * with a wrong password to reach the 401 path. A folder name with a space checks that paths come
 * back as plain names.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using TelbeNix;
using Xunit;
using static ValviDor.Tests.Cloud.CloudDrivesFixture;

namespace ValviDor.Tests.Cloud
{
	/// <summary>
	/// WebDAV through CloudClient and WebDAVConnector, as WebDAVAccount.GetCloudConnector builds
	/// them from the account's address and user, against the replacement server's /dav drive.
	/// </summary>
	[Collection("CloudDrives")]
	public class WebDAVConnectorTests
	{
		private readonly CloudDrivesFixture m_oDrives;
		private readonly CloudClient m_oClient;
		private readonly string m_sDrive;

		public WebDAVConnectorTests(CloudDrivesFixture pDrives)
		{
			m_oDrives = pDrives;
			m_sDrive = Path.Combine(pDrives.Root, "webdav");
			// The default client uses the fixture's WebDAV password; Connect is called again only
			// to try a wrong one.
			m_oClient = Connect(WebDavPassword);
		}

		/// <summary>
		/// Builds a new client on each call. Only the password varies; the user and the address
		/// always come from the fixture.
		/// </summary>
		private CloudClient Connect(string pPassword)
		{
			var credential = new NetworkCredential(WebDavUser, pPassword);
			// The drive sits under /dav on the fixture server, so that path is appended to the
			// server's address.
			return new CloudClient(new WebDAVConnector(ConnectorExecutorFactory.Factory.CreateExecutor(), m_oDrives.Server.Address + "/dav", credential));
		}

		[Fact]
		public void ListsTheRootAndAFolder()
		{
			// The space in the folder name checks that FullPath comes back as "/Listing Two", not
			// in URL-encoded form.
			WriteFile(Path.Combine(m_sDrive, "Listing Two", "plan.pdf"), 1500);

			var listing = FolderOf(m_oClient, "Listing Two");

			Assert.Equal("/Listing Two", listing.FullPath);
			var file = Assert.IsType<WebDAVFile>(Assert.Single(listing.Entries));
			Assert.Equal("/Listing Two/plan.pdf", file.FullPath);
			Assert.Equal(1500, file.Size);
		}

		[Fact]
		public void DownloadsAFile()
		{
			byte[] data = WriteFile(Path.Combine(m_sDrive, "Download", "sheet.pdf"), 300000);
			var file = (ICloudFile)FolderOf(m_oClient, "Download").Entries.Single();
			string target = Path.Combine(m_oDrives.Root, "local", "webdav-sheet.pdf");
			int percent = 0;
			bool done = false;

			// Called directly, so done and the final percentage must be set by the time the call
			// returns.
			m_oClient.DownloadFile(file, target, args => percent = args.PercentDownloaded, () => done = true, (code, error) => Assert.Fail(error), CancellationToken.None);

			Assert.True(done);
			Assert.Equal(100, percent);
			Assert.Equal(data, File.ReadAllBytes(target));
		}

		[Fact]
		public void UploadsASmallFileAndALargeOne()
		{
			Directory.CreateDirectory(Path.Combine(m_sDrive, "Upload"));
			var folder = FolderOf(m_oClient, "Upload");
			foreach (int size in new[] { 1000, 9 * 1024 * 1024 + 17 })
			{
				string local = Path.Combine(m_oDrives.Root, "local", "up" + size + ".bin");
				byte[] data = WriteFile(local, size);
				int percent = 0;

				// The reply is not checked for WebDAV; only the last progress value and the bytes
				// on disk are.
				Complete<string>((ok, fail) => m_oClient.UploadFile(folder, "up" + size + ".bin", local, args => percent = args.PercentUploaded, ok, fail, CancellationToken.None));

				Assert.Equal(100, percent);
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(m_sDrive, "Upload", "up" + size + ".bin")));
			}
		}

		[Fact]
		public void CreatesAFolder()
		{
			var created = Complete<ICloudDirectory>((ok, fail) => m_oClient.CreateFolder(RootOf(m_oClient), "Created", ok, fail, CancellationToken.None));

			Assert.Equal("/Created", created.FullPath);
			Assert.True(Directory.Exists(Path.Combine(m_sDrive, "Created")));
			// Creating the same folder a second time fails with 405, the HTTP status for a method
			// not allowed on an existing resource.
			Assert.Equal(405, Failed<ICloudDirectory>((ok, fail) => m_oClient.CreateFolder(RootOf(m_oClient), "Created", ok, fail, CancellationToken.None)));
		}

		[Fact]
		public void DeletesAFileAndAFolder()
		{
			CloudDrivesFixture.DeletesAFileAndAFolder(m_oClient, m_sDrive, () => FolderOf(m_oClient, "Delete"));
		}

		[Fact]
		public void AMissingPathAndAWrongPasswordFail()
		{
			Assert.Equal(404, Failed<ICloudFile>((ok, fail) => m_oClient.GetFile("/Missing/none.pdf", ok, fail, CancellationToken.None)));
			// A client with the wrong password fails on its first request with 401.
			Assert.Equal(401, Failed<ICloudDirectory>((ok, fail) => Connect("wrong").GetRootDirectory(ok, fail, CancellationToken.None)));
		}
	}
}
