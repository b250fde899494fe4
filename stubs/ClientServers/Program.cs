// Starts the local replacements for the client parts' servers (see README.md).
using System;
using System.Threading;

namespace ClientServers
{
	public static class Program
	{
		/// <summary>
		/// dotnet run --project stubs/ClientServers -- [userEmail [collectorPort [openIdPort [journalFolder]]]]
		/// Starts the telemetry collector (default 5081) and the OpenID sign-in provider for the given
		/// user (default 5082), and runs until stopped (Ctrl+C).
		/// </summary>
		public static void Main(string[] args)
		{
			var email = args.Length > 0 ? args[0] : Environment.UserName + "@localhost";
			var collectorPort = args.Length > 1 ? int.Parse(args[1]) : 5081;
			var openIdPort = args.Length > 2 ? int.Parse(args[2]) : 5082;
			var journalFolder = args.Length > 3 ? args[3] : null;
			using (var collector = new Collector(collectorPort, journalFolder))
			using (var openId = new OpenIdProvider(openIdPort, email))
			{
				Console.WriteLine("telemetry collector: " + collector.BaseAddress);
				Console.WriteLine("OpenID provider: " + openId.DiscoveryAddress + " (signs in " + email + ")");
				new ManualResetEvent(false).WaitOne();
			}
		}
	}
}
