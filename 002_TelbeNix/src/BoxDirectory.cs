/*
 * A Box folder entry: a CloudFileEntry plus an Entries list that starts empty in the constructor.
 * Both enumerators walk that list.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelbeNix
{
	public class BoxDirectory : CloudFileEntry, ICloudDirectory
	{
		public BoxDirectory()
		{
			this.Entries = new List<ICloudEntry>();
		}

		public List<ICloudEntry> Entries
		{
			get;
			private set;
		}
				
		public IEnumerator GetEnumerator()
		{
			return this.Entries.GetEnumerator();
		}

		IEnumerator<ICloudEntry> IEnumerable<ICloudEntry>.GetEnumerator()
		{
			return this.Entries.GetEnumerator();
		}
	}
}
