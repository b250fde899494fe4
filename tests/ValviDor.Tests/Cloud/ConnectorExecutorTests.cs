using System;
using System.IO;
using System.Threading;
using TelbeNix;
using Xunit;

namespace ValviDor.Tests.Cloud
{
	/// <summary>
	/// The executor's own rules the connectors rest on: callbacks run before Execute returns and
	/// what they throw reaches the caller; a download cancelled from its progress callback fails
	/// and leaves no file.
	/// </summary>
	[Collection("CloudDrives")]
	public class ConnectorExecutorTests
	{
		private readonly CloudDrivesFixture m_oDrives;

		public ConnectorExecutorTests(CloudDrivesFixture pDrives)
		{
			m_oDrives = pDrives;
		}

		[Fact]
		public void AnExceptionThrownInACallbackReachesTheCaller()
		{
			var executor = ConnectorExecutorFactory.Factory.CreateExecutor();

			var thrown = Assert.Throws<CloudConnectorException>(() => executor.Execute(m_oDrives.Server.Address + "/api/2.0/folders/0", (conn, response) => { },
				(conn, code, error) => throw new CloudConnectorException(code, error), new ConnectionData(), WebHttpMethod.Get));

			Assert.Equal(401, thrown.Code);
		}

		[Fact]
		public void ADownloadCancelledFromItsProgressFailsAndLeavesNoFile()
		{
			CloudDrivesFixture.WriteFile(Path.Combine(m_oDrives.Root, "webdav", "cancel.bin"), 1024 * 1024);
			var data = new ConnectionData
			{
				Credentials = new System.Net.NetworkCredential(CloudDrivesFixture.WebDavUser, CloudDrivesFixture.WebDavPassword),
				DownloadCallback = args => args.Cancel = true
			};
			string target = Path.Combine(m_oDrives.Root, "local", "cancel.bin");
			int failed = -1;

			ConnectorExecutorFactory.Factory.CreateExecutor().ExecuteDownload(m_oDrives.Server.Address + "/dav/cancel.bin", target, data,
				(conn, response) => Assert.Fail("completed"), (conn, code, error) => failed = code);

			Assert.Equal(0, failed);
			Assert.False(File.Exists(target));
		}
	}
}
