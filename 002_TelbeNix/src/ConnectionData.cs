using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace TelbeNix
{
	/// <summary>
	/// Everything a request carries besides its URL and method: headers (Content-Type included),
	/// body, credentials, the cancel token, and for transfers the file size, the upload stream and
	/// the progress callbacks. ShouldAuthenticate is false when the caller has already set the
	/// Authorization header itself.
	/// </summary>
	public class ConnectionData
	{
		public ConnectionData()
		{
			Headers = new Dictionary<string, string>();
			ShouldAuthenticate = true;
			CancelToken = CancellationToken.None;
		}

		public Dictionary<string, string> Headers { get; set; }

		public CancellationToken CancelToken { get; set; }

		public bool ShouldAuthenticate { get; set; }

		public string Body { get; set; }

		public NetworkCredential Credentials { get; set; }

		public Action<DownloadEventArgs> DownloadCallback { get; set; }

		public Action<UploadEventArgs> UploadCallback { get; set; }

		/// <summary>
		/// Size of the file sent or received, used to work out the percentage done.
		/// </summary>
		public long FileSize { get; set; }

		public Stream UploadFileStream { get; set; }

		public int UploadChunkSize { get; set; }
	}
}
