using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.InsightsCore.States
{
	/// <summary>
	/// The platform services of the desktop build: journals and cached strings are files in one
	/// folder, named as the callers name them; posts go through WebPoster45.
	/// </summary>
	internal class Device
	{
		internal static Device platformServices = new Device ();

		internal static Device PlatformServices { get { return platformServices; } }

		string folder;

		/// <summary>
		/// The folder holding the journals; created on first use.
		/// </summary>
		internal string Folder
		{
			get
			{
				if (folder == null)
					folder = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "XamarinInsights");
				Directory.CreateDirectory (folder);
				return folder;
			}
			set { folder = value; }
		}

		string PathOf(string fileName)
		{
			return Path.Combine (Folder, fileName);
		}

		public void LogDebug(string message)
		{
			System.Diagnostics.Debug.WriteLine ("[Insights] " + message);
		}

		public void LogWarning(string message)
		{
			System.Diagnostics.Trace.TraceWarning ("[Insights] " + message);
		}

		public void EmitInternalException(Exception exception, bool fatal)
		{
			LogWarning ((fatal ? "fatal: " : "") + exception);
		}

		public void DeleteFile(string fileName)
		{
			var path = PathOf (fileName);
			if (File.Exists (path))
				File.Delete (path);
		}

		public string GenerateHash(string data)
		{
			using (var sha = SHA256.Create ())
				return Convert.ToBase64String (sha.ComputeHash (Encoding.UTF8.GetBytes (data ?? "")));
		}

		public IWebPoster CreateWebPoster()
		{
			return new WebPoster45 ();
		}

		public bool IsCompressedStreamSupported()
		{
			return true;
		}

		/// <summary>
		/// Opens the file for writing alone, waiting (up to about five seconds) while another
		/// writer holds it; then the IOException goes to the caller.
		/// </summary>
		public Stream GetFileWriteStreamBlocking(string fileName)
		{
			for (var attempt = 0; ; attempt++) {
				try {
					return new FileStream (PathOf (fileName), FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
				} catch (IOException) when (attempt < 100 && File.Exists (PathOf (fileName))) {
					System.Threading.Thread.Sleep (50);
				}
			}
		}

		public Task<Stream> GetFileReadStream(string fileName)
		{
			return Task.FromResult<Stream> (new FileStream (PathOf (fileName), FileMode.Open, FileAccess.Read, FileShare.Read));
		}

		/// <summary>
		/// The names (not paths) of the files in the journal folder.
		/// </summary>
		public IEnumerable<string> GetDirectoryListing()
		{
			return Directory.GetFiles (Folder).Select (Path.GetFileName).ToList ();
		}

		/// <summary>
		/// A gzip stream over the given one, which stays open when the gzip stream is disposed.
		/// </summary>
		public Stream GetCompressedStream(Stream stream, CompressionMode compressionMode)
		{
			var mode = compressionMode == CompressionMode.Decompress ? System.IO.Compression.CompressionMode.Decompress : System.IO.Compression.CompressionMode.Compress;
			return new System.IO.Compression.GZipStream (stream, mode, true);
		}
	}
}
