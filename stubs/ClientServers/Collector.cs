// Stand-in for the telemetry collector that 006's CommunicationWorker posts journals to.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace ClientServers
{
	/// <summary>
	/// GET /api/ping answers with an X-Pong header; POST /api/collected?apikey=K stores the journal
	/// posted (un-gzipped when it came gzipped), in memory and, when a folder is given, as a file.
	/// </summary>
	public sealed class Collector : LocalServer
	{
		readonly List<KeyValuePair<string, string>> journals = new List<KeyValuePair<string, string>>();
		readonly string folder;

		public Collector(int port, string folder = null) : base(port)
		{
			this.folder = folder;
		}

		/// <summary>The address the client is given (CommunicationWorker.CollectorAddress).</summary>
		public string BaseAddress => Root + "/api";

		/// <summary>The journals received so far, in order: api key and JSON text.</summary>
		public List<KeyValuePair<string, string>> Journals
		{
			get { lock (journals) return new List<KeyValuePair<string, string>>(journals); }
		}

		protected override void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var path = request.Url.AbsolutePath;
			if (request.HttpMethod == "GET" && path == "/api/ping")
			{
				context.Response.Headers["X-Pong"] = "pong";
				Reply(context, 200, "text/plain", "");
			}
			else if (request.HttpMethod == "POST" && path == "/api/collected" && !string.IsNullOrEmpty(request.QueryString["apikey"]))
			{
				var body = ReadBody(request);
				if (body.Length > 1 && body[0] == 0x1f && body[1] == 0x8b)
				{
					using (var gzip = new GZipStream(new MemoryStream(body), CompressionMode.Decompress))
					using (var plain = new MemoryStream())
					{
						gzip.CopyTo(plain);
						body = plain.ToArray();
					}
				}
				var journal = Encoding.UTF8.GetString(body);
				int count;
				lock (journals)
				{
					journals.Add(new KeyValuePair<string, string>(request.QueryString["apikey"], journal));
					count = journals.Count;
				}
				if (folder != null)
				{
					Directory.CreateDirectory(folder);
					File.WriteAllText(Path.Combine(folder, "journal-" + count + ".json"), journal);
				}
				Reply(context, 202, "text/plain", "");
			}
			else
			{
				Reply(context, 404, "text/plain", "");
			}
		}
	}
}
