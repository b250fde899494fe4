/*
 * Holds a folder's entries in a list created on construction. Entries returns that same list, so
 * AddFolderToListing adds to it directly. Folder, Rev and Hash are plain settable strings.
 */
using System.Collections.Generic;

namespace TelbeNix
{
	public class BoxFolderListing : ICloudFolderListing
	{
		private List<ICloudEntry> m_oEntries;
			
		public BoxFolderListing()
		{
			m_oEntries = new List<ICloudEntry>();
		}
			
		public List<ICloudEntry> Entries
		{
			get { return m_oEntries; }
		}

		#region IEnumerable
		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_oEntries.GetEnumerator();
		}

		IEnumerator<ICloudEntry> IEnumerable<ICloudEntry>.GetEnumerator()
		{			
			return m_oEntries.GetEnumerator();
		}
		#endregion

		public string Folder { get; set; }

		public string Rev { get; set; }

		public string Hash { get; set; }
	}
}
