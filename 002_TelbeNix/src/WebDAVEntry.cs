using System.Collections;
using System.Collections.Generic;

namespace TelbeNix
{
	/// <summary>
	/// An entry on a WebDAV server; ID is the entry's address (href) on the server.
	/// </summary>
	public class WebDAVEntry : CloudFileEntry
	{
	}

	public class WebDAVFile : WebDAVEntry, ICloudFile
	{
	}

	/// <summary>
	/// A WebDAV collection; Entries starts empty and is filled from the server's listing.
	/// </summary>
	public class WebDAVDirectory : WebDAVEntry, ICloudDirectory
	{
		public WebDAVDirectory()
		{
			Entries = new List<ICloudEntry>();
			IsDirectory = true;
		}

		public List<ICloudEntry> Entries { get; private set; }

		public IEnumerator GetEnumerator()
		{
			return Entries.GetEnumerator();
		}

		IEnumerator<ICloudEntry> IEnumerable<ICloudEntry>.GetEnumerator()
		{
			return Entries.GetEnumerator();
		}
	}
}
