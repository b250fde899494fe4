// Starts the local replacements for the client parts' servers (see README.md).
using System;
using System.Threading;

namespace ClientServers
{
	public static class Program
	{
		/// <summary>
		/// dotnet run --project stubs/ClientServers [-- collectorPort [journalFolder]]
		/// Runs until stopped (Ctrl+C).
		/// </summary>
		public static void Main(string[] args)
		{
			var collectorPort = args.Length > 0 ? int.Parse(args[0]) : 5081;
			var journalFolder = args.Length > 1 ? args[1] : null;
			using (var collector = new Collector(collectorPort, journalFolder))
			{
				Console.WriteLine("telemetry collector: " + collector.BaseAddress);
				new ManualResetEvent(false).WaitOne();
			}
		}
	}
}
