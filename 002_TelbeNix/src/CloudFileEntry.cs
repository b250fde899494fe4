/*
 * The shared entry fields. FullPath joins Path and Name, so Path "/docs" with Name "a.txt" gives
 * "/docs/a.txt", and Path "/" with an empty Name gives "/".
 */
using System;

namespace TelbeNix
{
	public class CloudFileEntry : ICloudEntry
	{
		public CloudFileEntry()
		{
		}

		public string Name { get; set; }

		public string Path { get; set; }

		public string FullPath
		{
			get { return System.IO.Path.Combine(this.Path, Name); }
		}

		public DateTime Modified { get; set; }

		public long Size { get; set; }

		public string ID { get; set; }

		public bool IsDirectory { get; set; }
	}
}
