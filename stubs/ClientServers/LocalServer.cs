// Stand-in plumbing for the local server replacements: an HttpListener on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace ClientServers
{
	/// <summary>
	/// Listens on http://127.0.0.1:{port}/ and hands every request to Handle, one at a time.
	/// </summary>
	public abstract class LocalServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();

		/// <summary>Port 0 takes a free port.</summary>
		protected LocalServer(int port)
		{
			if (port == 0)
			{
				var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Loop);
		}

		public int Port { get; }

		public string Root => "http://127.0.0.1:" + Port;

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { Handle(context); }
				catch (Exception ex) { Reply(context, 500, "text/plain", ex.Message); }
			}
		}

		protected abstract void Handle(HttpListenerContext context);

		protected static byte[] ReadBody(HttpListenerRequest request)
		{
			using (var memory = new MemoryStream())
			{
				request.InputStream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		protected static void Reply(HttpListenerContext context, int status, string contentType, string body)
		{
			var bytes = Encoding.UTF8.GetBytes(body ?? "");
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
