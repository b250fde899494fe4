/*
 * Declares the view model behind the recents and pinned lists. It reads, sorts, pins, loads and
 * removes recent items, keeps modified sync files, and raises OnRecentsUpdated and
 * OnRecentItemAdded for listeners.
 */
using System.Collections.Generic;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;

namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IFileAccessViewModel
	{
		event RecentsUpdatedHandler OnRecentsUpdated;
		
		event RecentItemAddedHandler OnRecentItemAdded;

		void DoRecentsUpdated();

		IRecentItem FindRecentItem(string pFullFileName);
		
		void ClearList();
		
		void DeleteAll();
		
		/// <summary>
		/// Without an explicit action, removal uses RecentFileAction.DeleteItem.
		/// </summary>
		void RemoveItem(IRecentItem pRecentItem, RecentFileAction pAction = RecentFileAction.DeleteItem);
		
		/// <summary>
		/// The out flag reports whether the list was refreshed by this call.
		/// </summary>
		List<IRecentItem> GetRecent(RecentFileSortType pRecentFileSort, out bool pRefreshed);
		
		IRecentItem GetRecentItem(string pFullFileName);
		
		List<IRecentItem> GetPinned(RecentFileSortType pRecentFileSort, bool pCategory, out bool pRefreshed);
		
		List<IRecentItemFolder> GetPinnedCategories();
		
		bool CreateCategory(string pCategoryName);

		void UpdateObject<T>(T pDatabaseObject) where T : class;
		
		IRecentItem ConvertCloudDocToRecentItem(ACloudStorageDocument pCloudDoc);
		
		/// <summary>
		/// Pins cloud documents or existing recent items into the named category; both overloads
		/// return a bool.
		/// </summary>
		bool Pin(List<ACloudStorageDocument> pSelectedItems, string pCategoryName);
		
		bool Pin(List<IRecentItem> pSelectedItems, string pCategoryName);
		
		bool LoadRecentFile(IRecentItem pRecent);
		
		bool LoadRecentFolder(IRecentItem pRecent);
		
		bool LoadRecent(IRecentItem pRecent);

		void RemoveFileFromRecents(string pFilename);

		void AddModifiedSyncFile (ISyncFile pSyncFile);

		void DeleteModifiedSyncFile(ISyncFile pSyncFile);

		void DeleteModifiedItem (ACloudStorageDocument pDocument);

		List <IModifiedSyncFile> GetModifiedSyncFiles();

		void RemoveReferencingFiles (IRecentItem pRecent);

		void RemoveRecentsFile (IRecentItem pRecent);

		/// <summary>
		/// The AccountRemovalType decides whether the account's files are kept, removed or copied.
		/// </summary>
		void DeleteFilesAssociatedWithAccount (ACloudStorageAccount pAccount, AccountRemovalType pType);
	}
}
