using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using CloudDrives;
using TelbeNix;
using TelbeNix.Mac;
using TelbeNix.OAuth;
using Xunit;

namespace ValviDor.Tests.Cloud
{
	/// <summary>
	/// Starts the cloud drives' replacement server in this process on a free port, points the
	/// connectors at it (WebUtilities.ServiceAddress) and installs the executor factory, as a
	/// caller of the connectors does (the program's start installs none).
	/// </summary>
	public sealed class CloudDrivesFixture : IDisposable
	{
		public const string WebDavUser = "tester";
		public const string WebDavPassword = "secret";

		public CloudDrivesFixture()
		{
			Root = Path.Combine(Path.GetTempPath(), "clouddrives-" + Guid.NewGuid().ToString("N"));
			Server = CloudDrivesServer.StartAsync(Root, 0, "local", WebDavUser + ":" + WebDavPassword).GetAwaiter().GetResult();
			// Local files the tests upload from and download to.
			Directory.CreateDirectory(Path.Combine(Root, "local"));
			WebUtilities.ServiceAddress = Server.Address;
			ConnectorExecutorFactory.Factory = new ConnectorExecutorFactorySync();
		}

		public CloudDrivesServer Server { get; private set; }

		public string Root { get; private set; }

		/// <summary>
		/// Signs in as the user would: the sign-in page hands back a code, which the authenticator
		/// trades for a token.
		/// </summary>
		public OAuthToken SignIn(IOAuthAuthenticator pAuthenticator)
		{
			using (HttpClient browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
			{
				Uri back = browser.GetAsync(WebUtilities.MapServiceUrl(pAuthenticator.RequestAuthorizeCode())).Result.Headers.Location;
				pAuthenticator.Consumer.Code = System.Web.HttpUtility.ParseQueryString(back.Query)["code"];
			}
			OAuthToken token = null;
			pAuthenticator.Authenticate((conn, response) => token = pAuthenticator.ParseAuthorizationResponse(response.Response),
				(conn, code, error) => Assert.Fail("sign-in failed: " + code + " " + error), WebHttpMethod.Post);
			Assert.NotNull(token);
			return token;
		}

		/// <summary>
		/// Writes a file of pSize pseudo-random bytes into a service's drive (or anywhere, for a
		/// local file) and returns its bytes.
		/// </summary>
		public static byte[] WriteFile(string pPath, int pSize)
		{
			byte[] data = new byte[pSize];
			new Random(pSize).NextBytes(data);
			Directory.CreateDirectory(Path.GetDirectoryName(pPath));
			File.WriteAllBytes(pPath, data);
			return data;
		}

		/// <summary>
		/// The client's root directory, listed.
		/// </summary>
		public static ICloudDirectory RootOf(CloudClient pClient)
		{
			return Complete<ICloudDirectory>((ok, fail) => pClient.GetRootDirectory(ok, fail, CancellationToken.None));
		}

		/// <summary>
		/// The folder pName in the client's root directory, listed.
		/// </summary>
		public static ICloudDirectory FolderOf(CloudClient pClient, string pName)
		{
			var folder = (ICloudDirectory)RootOf(pClient).Entries.Single(e => e.Name == pName);
			return Complete<ICloudDirectory>((ok, fail) => pClient.GetDirectory(folder, ok, fail, CancellationToken.None));
		}

		/// <summary>
		/// Puts a file and a folder with a file in it into the drive's folder "Delete", deletes both
		/// through the client (pListFolder lists "Delete" as the service addresses it) and checks
		/// the folder is empty afterwards.
		/// </summary>
		public static void DeletesAFileAndAFolder(CloudClient pClient, string pDrive, Func<ICloudDirectory> pListFolder)
		{
			WriteFile(Path.Combine(pDrive, "Delete", "Inner", "old.pdf"), 10);
			WriteFile(Path.Combine(pDrive, "Delete", "gone.pdf"), 10);
			var folder = pListFolder();

			Complete<ConnectionResponse>((ok, fail) => pClient.DeleteFile(folder.Entries.Single(e => e.Name == "gone.pdf"), ok, fail, CancellationToken.None));
			Complete<ConnectionResponse>((ok, fail) => pClient.DeleteFolder(folder.Entries.Single(e => e.Name == "Inner"), ok, fail, CancellationToken.None));

			Assert.Empty(Directory.EnumerateFileSystemEntries(Path.Combine(pDrive, "Delete")));
		}

		/// <summary>
		/// Runs a connector call and gives back what its complete callback received; a failure
		/// fails the test with the code and message.
		/// </summary>
		public static T Complete<T>(Action<Action<T>, Action<int, string>> pCall)
		{
			T result = default(T);
			bool done = false;
			pCall(r => { result = r; done = true; }, (code, error) => Assert.Fail(code + " " + error));
			Assert.True(done, "neither callback ran");
			return result;
		}

		/// <summary>
		/// Runs a connector call that must fail and gives back the code its failed callback got.
		/// </summary>
		public static int Failed<T>(Action<Action<T>, Action<int, string>> pCall)
		{
			int? failed = null;
			pCall(r => Assert.Fail("completed instead of failing"), (code, error) => failed = code);
			Assert.True(failed.HasValue, "the failed callback did not run");
			return failed.Value;
		}

		public void Dispose()
		{
			Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
			WebUtilities.ServiceAddress = null;
			Directory.Delete(Root, true);
		}
	}

	[CollectionDefinition("CloudDrives")]
	public class CloudDrivesCollection : ICollectionFixture<CloudDrivesFixture>
	{
	}
}
