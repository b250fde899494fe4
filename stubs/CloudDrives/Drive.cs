// Stand-in for the cloud services' storage: one folder on disk per service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;

namespace CloudDrives
{
	/// <summary>
	/// A service's drive: paths like "/a/b.pdf" below a folder on disk, and the stable IDs Box and
	/// ShareFile address items by (derived from the path, so they survive a restart).
	/// </summary>
	public class Drive
	{
		public Drive(string pFolder)
		{
			Folder = Path.GetFullPath(pFolder);
			Directory.CreateDirectory(Folder);
		}

		public string Folder { get; private set; }

		/// <summary>
		/// "/a/b" (or "a/b", "" for the root) as a full path on disk; null when it would leave the
		/// drive.
		/// </summary>
		public string ToDisk(string pPath)
		{
			string relative = (pPath ?? string.Empty).Replace('\\', '/').Trim('/');
			foreach (string part in relative.Split('/'))
			{
				if (part == ".." || part == ".")
					return null;
			}
			return relative.Length == 0 ? Folder : Path.Combine(Folder, relative);
		}

		/// <summary>
		/// The drive path ("/a/b") of a file or folder on disk; "/" for the drive itself.
		/// </summary>
		public string ToDrivePath(string pDiskPath)
		{
			string relative = Path.GetRelativePath(Folder, pDiskPath).Replace('\\', '/');
			return relative == "." ? "/" : "/" + relative;
		}

		public static bool Exists(string pDiskPath)
		{
			return pDiskPath != null && (File.Exists(pDiskPath) || Directory.Exists(pDiskPath));
		}

		/// <summary>
		/// A 16-digit hex ID of the item at pDiskPath; names are compared without case, as the
		/// services do.
		/// </summary>
		public string IdOf(string pDiskPath)
		{
			string key = ToDrivePath(pDiskPath).ToLowerInvariant();
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
			return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
		}

		/// <summary>
		/// The file or folder whose IdOf is pId, found by walking the drive; null when there is none.
		/// </summary>
		public string FindById(string pId)
		{
			Stack<string> folders = new Stack<string>();
			folders.Push(Folder);
			while (folders.Count > 0)
			{
				foreach (string entry in Directory.EnumerateFileSystemEntries(folders.Pop()))
				{
					if (IdOf(entry) == pId)
						return entry;
					if (Directory.Exists(entry))
						folders.Push(entry);
				}
			}
			return null;
		}

		public static DateTime Modified(string pDiskPath)
		{
			return Directory.Exists(pDiskPath) ? Directory.GetLastWriteTimeUtc(pDiskPath) : File.GetLastWriteTimeUtc(pDiskPath);
		}

		public static string IsoTime(DateTime pUtc)
		{
			return pUtc.ToString("yyyy-MM-ddTHH:mm:ssZ");
		}

		/// <summary>
		/// Total size of the files in a folder, or the file's length.
		/// </summary>
		public static long SizeOf(string pDiskPath)
		{
			if (File.Exists(pDiskPath))
				return new FileInfo(pDiskPath).Length;
			long size = 0;
			foreach (string file in Directory.EnumerateFiles(pDiskPath, "*", SearchOption.AllDirectories))
				size += new FileInfo(file).Length;
			return size;
		}

		public static void Delete(string pDiskPath)
		{
			if (Directory.Exists(pDiskPath))
				Directory.Delete(pDiskPath, true);
			else
				File.Delete(pDiskPath);
		}

		/// <summary>
		/// The whole request body.
		/// </summary>
		public static async Task<byte[]> ReadBody(HttpRequest pRequest)
		{
			using (MemoryStream body = new MemoryStream())
			{
				await pRequest.Body.CopyToAsync(body);
				return body.ToArray();
			}
		}

		/// <summary>
		/// The parts of a multipart request's body (see ReadMultipart); null, with the body left
		/// unread, when the request's Content-Type names no boundary.
		/// </summary>
		public static async Task<List<KeyValuePair<string, byte[]>>> ReadMultipart(HttpRequest pRequest)
		{
			MediaTypeHeaderValue type;
			if (!MediaTypeHeaderValue.TryParse(pRequest.ContentType, out type) || type.Boundary.Length == 0)
				return null;
			return ReadMultipart(await ReadBody(pRequest), HeaderUtilities.RemoveQuotes(type.Boundary).ToString());
		}

		/// <summary>
		/// The parts of a multipart/form-data body: each part's header lines and its data. The body
		/// may end with the closing boundary ("--B--") or with a plain boundary line.
		/// </summary>
		private static List<KeyValuePair<string, byte[]>> ReadMultipart(byte[] pBody, string pBoundary)
		{
			List<KeyValuePair<string, byte[]>> parts = new List<KeyValuePair<string, byte[]>>();
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + pBoundary);
			ReadOnlySpan<byte> body = pBody;
			int start = body.IndexOf(delimiter);
			while (start >= 0)
			{
				int partStart = start + delimiter.Length;
				int next = body.Slice(partStart).IndexOf(delimiter);
				if (next < 0)
					break;
				next += partStart;
				ReadOnlySpan<byte> part = body.Slice(partStart, next - partStart);
				if (part.StartsWith("\r\n"u8))
					part = part.Slice(2);
				if (part.EndsWith("\r\n"u8))
					part = part.Slice(0, part.Length - 2);
				int headerEnd = part.IndexOf("\r\n\r\n"u8);
				if (headerEnd >= 0)
				{
					string headers = Encoding.UTF8.GetString(part.Slice(0, headerEnd));
					parts.Add(new KeyValuePair<string, byte[]>(headers, part.Slice(headerEnd + 4).ToArray()));
				}
				start = next;
			}
			return parts;
		}

		/// <summary>
		/// The value of name="…" or filename="…" in a part's Content-Disposition line.
		/// </summary>
		public static string DispositionValue(string pHeaders, string pKey)
		{
			string marker = " " + pKey + "=\"";
			int index = pHeaders.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
			if (index < 0)
				return null;
			index += marker.Length;
			int end = pHeaders.IndexOf('"', index);
			return end < 0 ? null : pHeaders.Substring(index, end - index);
		}
	}
}
