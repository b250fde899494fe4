/*
 * Adds the server's revision string to the shared cloud entry fields.
 */
using Mirilix.PDF.Util;

namespace TelbeNix
{
	public class DropboxEntry : CloudFileEntry
	{
		public string Revision { get; set; }
	}
}
