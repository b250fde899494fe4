/*
 * Marks a Dropbox entry as a file; it declares no members of its own.
 */
using Mirilix.PDF.Util;

namespace TelbeNix
{
	public class DropboxFile : DropboxEntry, ICloudFile
	{
	}
}
