/*
 * Declares the persistence queries for recent files and their access history, pinned folders,
 * categories, pinned files, and modified sync files. Generic Insert, Update and Delete are used to
 * write records.
 */
using System.Collections.Generic;

namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IFileAccessDataStore
	{
		IRecentItem GetRecentItem(string pPath, string pName);
		/// <summary>
		/// Takes the path and name joined as one full file name, unlike the overload above.
		/// </summary>
		IRecentItem GetRecentItem(string pFullFileName);
		IEnumerable<IRecentFile> GetRecentFiles(string pPath, string pName);
		IEnumerable<IRecentFile> GetRecentFiles(string pPath, string pName, RecentFileOrder pOrder);
		/// <summary>
		/// Returns IRecentItem entries rather than IRecentFile records, ordered by the given
		/// RecentFileOrder.
		/// </summary>
		IEnumerable<IRecentItem> GetRecentFileHistory(string pPath, string pName, RecentFileOrder pOrder);
		IEnumerable<IPinnedFile> GetPinnedFiles(string pRecentFilePath, string pRecentFileName);
		IEnumerable<IRecentFile> GetCloudAssociatedRecentFiles(string pCloudName, string pUsername);
		IEnumerable<IPinnedFolder> GetPinnedFolders ( int pCategoryID, RecentFileOrder pOrder );
		IEnumerable<IRecentItemPinnedFile> GetPinnedFoldersItem ( int pCategoryID, RecentFileOrder pOrder );
		IEnumerable<IPinnedFolder> GetPinnedCategories ();
		IPinnedFolder GetCategory ( string pCategoryName, int pCategoryID );
		IEnumerable<IPinnedFolder> GetCategories ( string pCategoryName, int pCategoryID );
		/// <summary>
		/// Unlike the overload that takes a recent file's path and name, this one searches within a
		/// given pinned folder.
		/// </summary>
		IEnumerable<IPinnedFile> GetPinnedFiles(IPinnedFolder pPinnedFolder, string pFileName, string pPath);
		IEnumerable<IPinnedFile> GetReferencingFiles(string pFileName, string pPath);
		IEnumerable<IModifiedSyncFile> GetModifiedSyncFiles (string pAccountHash, string pFileName, string pPath);
		IEnumerable<IModifiedSyncFile> GetModifiedSyncFiles ();
		void RemoveReferencingFiles (IRecentItem pRecent);
		void RemoveRecentsFile (IRecentItem pRecent);
		void RemoveFileFromRecents (string pFilename);
		void Delete<T>(T pItem) where T : class;
		void Insert<T>(T pItem) where T : class;
		void Update<T>(T pItem) where T : class;
	}
}
