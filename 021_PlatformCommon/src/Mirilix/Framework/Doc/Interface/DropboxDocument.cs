/*
 * Wraps a Dropbox server path as a document and rebuilds a connector entry from it on demand: each
 * GetCloudDocument call makes a new directory or file entry, chosen by IsDirectory, carrying the
 * name, path and revision.
 */
using TelbeNix;
using Mirilix.PDF;

using Foundation;

namespace Mirilix.Framework.Doc.Interface
{
	public class DropboxDocument : CloudDocument
	{
		public DropboxDocument(ACloudStorageAccount pAccount, string pServerPath) : base(pAccount, pServerPath)
		{
		}

		public override ICloudEntry GetCloudDocument()
		{
			DropboxEntry rEntry = CreateDropboxEntry();
			rEntry.Name = Name;
			rEntry.Path = Path;
			rEntry.Revision = Revision;
			return rEntry;
		}

		private DropboxEntry CreateDropboxEntry()
		{
			if (IsDirectory)
			{
				return new DropboxDirectory();
			}
			else
			{
				return new DropboxFile();
			}
		}
	}
}
