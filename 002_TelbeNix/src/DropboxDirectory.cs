/*
 * A Dropbox folder that keeps its children in Entries, created empty so population code can add to
 * it at once; both enumerators walk that same list, so changes to Entries show in enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using Mirilix.PDF.Util;

namespace TelbeNix
{
	public class DropboxDirectory : DropboxEntry, ICloudDirectory
    {
        public DropboxDirectory()
        {
            Entries = new List<ICloudEntry>();
        }
		public List<ICloudEntry> Entries { get; set; }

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
