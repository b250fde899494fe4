// Stand-in for the Dropbox, Box and ShareFile web services: one server on 127.0.0.1.
using System;
using System.Threading.Tasks;

namespace CloudDrives
{
	/// <summary>
	/// dotnet CloudDrives.dll --port 5080 --root /path/to/folder [--subdomain local] [--webdav-user NAME:PASSWORD]
	/// The folder holds one drive per service: dropbox/, box/, sharefile/ and webdav/.
	/// </summary>
	public static class Program
	{
		public static async Task<int> Main(string[] args)
		{
			int port = 5080;
			string root = null;
			string subdomain = "local";
			string webdavUser = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--root": root = args[i + 1]; break;
					case "--subdomain": subdomain = args[i + 1]; break;
					case "--webdav-user": webdavUser = args[i + 1]; break;
					default:
						Console.Error.WriteLine("unknown option " + args[i]);
						return 2;
				}
			}
			if (root == null)
			{
				Console.Error.WriteLine("usage: CloudDrives --port PORT --root FOLDER [--subdomain NAME] [--webdav-user NAME:PASSWORD]");
				return 2;
			}

			CloudDrivesServer server = await CloudDrivesServer.StartAsync(root, port, subdomain, webdavUser, true);
			Console.WriteLine("Cloud drives at " + server.Address + ", serving " + server.Root);
			Console.WriteLine("Point the connectors at it with TELBENIX_SERVICE_ADDRESS=" + server.Address);
			await server.WaitForShutdownAsync();
			return 0;
		}
	}
}
