// Stand-in for the Studio server: started from the command line on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace StudioServer
{
	/// <summary>
	/// dotnet StudioServer.dll [--port 5083] [--user EMAIL:PASSWORD[:NAME]]... [--project OWNER:NAME:FOLDER]...
	/// [--session HOST:NAME:PROJECT]... (a project of OWNER's holding the files under the local FOLDER; a session of
	/// HOST's held in the project named PROJECT by --project; each one's id is printed)
	/// </summary>
	public static class Program
	{
		public static async Task<int> Main(string[] args)
		{
			int port = 5083;
			var users = new List<string>();
			var projects = new List<string>();
			var sessions = new List<string>();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--user": users.Add(args[i + 1]); break;
					case "--project": projects.Add(args[i + 1]); break;
					case "--session": sessions.Add(args[i + 1]); break;
					default:
						Console.Error.WriteLine("usage: StudioServer [--port PORT] [--user EMAIL:PASSWORD[:NAME]]... [--project OWNER:NAME:FOLDER]... [--session HOST:NAME:PROJECT]...");
						return 2;
				}
			}
			StudioServerHost server = await StudioServerHost.StartAsync(port, users.ToArray());
			Console.WriteLine("Studio server at " + server.Address);
			var projectIds = new Dictionary<string, string>();
			foreach (string project in projects)
			{
				string[] parts = project.Split(':', 3);
				projectIds[parts[1]] = server.AddProject(parts[0], parts[1], parts[2]);
				Console.WriteLine("Project " + parts[1] + " of " + parts[0] + ": " + projectIds[parts[1]]);
			}
			foreach (string session in sessions)
			{
				string[] parts = session.Split(':', 3);
				Console.WriteLine("Session " + parts[1] + " of " + parts[0] + " in " + parts[2] + ": " + server.AddSession(parts[0], parts[1], projectIds[parts[2]]));
			}
			Console.WriteLine("Point the program at it with VALVIDOR_STUDIO_SERVER=" + server.Address);
			await server.WaitForShutdownAsync();
			return 0;
		}
	}
}
