/*
 * Declares recent-item lookup by full file name, removal from recents, and adding or deleting
 * modified sync files.
 */
using Mirilix.PDF.Sync;


namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IFileAccessManager
	{
		IRecentItem FindRecentItem(string pFullFileName);
		void AddModifiedSyncFile (ISyncFile pSyncFile);
		void DeleteModifiedSyncFile (ISyncFile pSyncFile);
		void RemoveFileFromRecents(string pFilename);
	}
}
