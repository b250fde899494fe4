/*
 * Holds a folder's entries in a list created once and exposed without a setter, so callers add to
 * it rather than replace it. Both enumerators walk that list. Folder, Rev and Hash are plain
 * values set by whoever builds the listing.
 */
using System.Collections;
using System.Collections.Generic;

using Mirilix.PDF.Util;

namespace TelbeNix
{
	public class DropboxFolderListing : ICloudFolderListing
	{
		private List<ICloudEntry> m_oEntries;

		public DropboxFolderListing()
		{
			m_oEntries = new List<ICloudEntry>();
		}

		public List<ICloudEntry> Entries
		{
			get { return m_oEntries; }
		}

        public IEnumerator GetEnumerator()
        {
            return m_oEntries.GetEnumerator();
        }

        IEnumerator<ICloudEntry> IEnumerable<ICloudEntry>.GetEnumerator()
        {
            return m_oEntries.GetEnumerator();
        }

		public string Folder { get; set; }

		public string Rev { get; set; }

		public string Hash { get; set; }
	}
}
