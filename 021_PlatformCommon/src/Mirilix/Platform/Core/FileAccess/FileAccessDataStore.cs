using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.PDF.Database;
using SQLite;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Framework.FileAccess;

namespace Mirilix.Platform.Core.FileAccess
{
	/// <summary>
	/// This class is used by everything to get all data related to our file access database
	/// </summary>
	public class FileAccessDataStore : IFileAccessDataStore
	{
		//this is the database instance that is used for everything
		private IDatabaseInstance m_oDatabase;

		/// <summary>
		/// This will allows us to get the database to perform LINQ queries
		/// LINQ is a querying system built into C#
		/// It allows us to easily and efficiently query our database
		/// However, it can only be used when the needed type is atomic, which the classes we have now suffice
		/// </summary>
		public SQLite.SQLiteConnection Database
		{
			get
			{
				// This returns the shared connection. Any outside code that locks on it serialises
				// with this class.
				return m_oDatabase.Database;
			}
		}

		/// <summary>
		/// This constructor is used to set the database instance the manager will use
		/// </summary>
		/// <param name="pDatabase">This is the database instance that the manager will use</param>
		public FileAccessDataStore(IDatabaseInstance pDatabase)
		{
			// The instance is stored as given, without a null check. Every member later reads
			// Database from it.
			m_oDatabase = pDatabase;
		}

		/// <summary>
		/// This is used to get a RecentItem based on the file name and path.  If the file is not referenced in the database, then the method
		/// will return a new recent item
		/// </summary>
		/// <param name="pPath">This is the critical path to the pdf in the database</param>
		/// <param name="pFileName">This is the name of the pdf in the database</param>
		/// <returns>A recent item is retrieved that is based on the RecentFile table</returns>
		public IRecentItem GetRecentItem(string pPath, string pFileName)
		{
			// Every method locks on the same connection object. Nested calls such as GetRecentItem
			// into GetRecentFiles, or RemoveReferencingFiles into Delete, re-enter a lock this
			// thread already holds, which Monitor allows.
			lock (Database)
			{
				//We convert the query result into a RecentItem to retrieve the recent file back
				IEnumerable<IRecentFile> files = GetRecentFiles(pPath, pFileName);
				// SingleOrDefault throws if more than one row matches the path and name. When no
				// row matches, RecentFile is null, but the wrapper itself is still returned rather
				// than null.
				RecentItemFile item = new RecentItemFile()
				{
					RecentFile = files.SingleOrDefault()
				};

				return item;
			}
		}

		/// <summary>
		/// This is used to get a RecentItem based on the full file name given.
		/// </summary>
		/// <param name="pFullFileName">This is the full path of the file including the extension</param>
		/// <returns>A recent item is retrieved that is based on the RecentFile table</returns>
		public IRecentItem GetRecentItem(string pFullFileName)
		{
			// A name with no directory part, such as "report.pdf", or a null or empty name,
			// returns null instead of an item.
			if (string.IsNullOrEmpty(Path.GetDirectoryName(pFullFileName)))
			{
				return null;
			}

			// For example, "/docs/report.pdf" splits into path "/docs" and name "report.pdf".
			// These must match the stored sPath and sFileName exactly.
			string sName = Path.GetFileName(pFullFileName);
			string sPath = Path.GetDirectoryName(pFullFileName);
			return GetRecentItem(sPath, sName);
		}

		/// <summary>
		/// This method is used to get the recent files that are in a certain directory
		/// </summary>
		/// <param name="pPath">This is a critical path to the directory</param>
		/// <param name="pFileName">This is the name of the file to get</param>
		/// <returns>A collection IRecentFile objects</returns>
		public IEnumerable<IRecentFile> GetRecentFiles(string pPath, string pFileName)
		{
			lock (Database)
			{
				//We create the query from the Database
				//This query will return a collection of all recent files that match the condition
				//that the file name and path of each file is equal to the passed file name and path
				var vCollection = from f in Database.Table<RecentFile>()
				                  where f.sPath == pPath && f.sFileName == pFileName
				                  select f;

				// ToList runs the query while the lock is held. A deferred query would run later,
				// outside the lock.
				return vCollection.Cast<IRecentFile>().ToList();
			}

		}

		/// <summary>
		/// This method is used to retrieve the pinned files with the given path and name
		/// </summary>
		/// <param name="pRecentFilePath">This is the path to the recently used pinned file</param>
		/// <param name="pRecentFileName">This is hte name of the recently used pinned file</param>
		/// <returns>Returns a collection of pinned files that match the path and name</returns>
		public IEnumerable<IPinnedFile> GetPinnedFiles(string pRecentFilePath, string pRecentFileName)
		{
			lock (Database)
			{
				var vCollection = from pinnedFile in Database.Table<PinnedFile>()
				                  where pinnedFile.sPath == pRecentFilePath && pinnedFile.sFileName == pRecentFileName
				                  select pinnedFile;

				return vCollection.Cast<IPinnedFile>().ToList();
			}
		}

		/// <summary>
		/// Gets the recent file linked to a cloud
		/// </summary>
		/// <returns>The cloud associated recent files.</returns>
		/// <param name="pCloudName">Cloud name.</param>
		/// <param name="pUsername">Username.</param>
		public IEnumerable<IRecentFile> GetCloudAssociatedRecentFiles(string pCloudName, string pUsername)
		{
			lock (Database)
			{
				//We create the query from the Database
				//This query will return a collection of all recent files that match the condition
				//that the cloud service name and user name of each file is equal to the passed cloud name and user name
				var vCollection = from f in Database.Table<RecentFile>()
				                  where f.sCloudServiceName == pCloudName && f.sUserName == pUsername
				                  select f;

				return vCollection.Cast<IRecentFile>().ToList();
			}
		}

		/// <summary>
		/// This method is used to get recent files that are in the entire database
		/// </summary>
		/// <param name="pPath">This is a critical path to the directory</param>
		/// <param name="pOrder">This is an enumeration of all possible ordering that can be used</param>
		/// <returns>A collection IRecentFile objects</returns>
		public IEnumerable<IRecentFile> GetRecentFiles(string pPath, string pFileName, RecentFileOrder pOrder)
		{
			lock (Database)
			{
				//We create the query from the Database
				//This query will return a collection of all recent files
				//After this we have to cast the object back into a RecentFile because the query automatically creates a 
				//System.Collections.Generic.IEnumerable<Mirilix.PDF.Database.RecentFile>
				//We cast it into a System.Collections.Generic.IEnumerable<Mirilix.Foundation.Core.FileAccess.IRecentFile>
				//Finally, we return the value as a list
				IEnumerable<RecentFile> vCollection;
				switch (pOrder)
				{
					//All of the following cases return the same query, just done in different ways with different orders
					#region AscendingByDate
					//Order the collection by date, than convert it into a list
					case RecentFileOrder.AscendingByDate:
						vCollection = (from rf in Database.Table<RecentFile>()
						               orderby rf.dLastAccessDate
						               select rf);
						break;
					#endregion
					#region DescendingByDate
					//Order the collection by date in a descending order, than convert it into a list
					case RecentFileOrder.DescendingByDate:
						vCollection = (from rf in Database.Table<RecentFile>()
						               orderby rf.dLastAccessDate descending
						               select rf);
						break;
					#endregion
					#region AscendingByCount
					//Order the collection by count, than convert it into a list
					case RecentFileOrder.AscendingByCount:
						// Files with equal access counts fall back to last access date, oldest
						// first.
						vCollection = (from rf in Database.Table<RecentFile>()
						               orderby rf.iAccessCount, rf.dLastAccessDate
						               select rf);
						break;
					#endregion
					#region DescendingByCount
					//Order the collection by count in a descending order, than convert it into a list
					case RecentFileOrder.DescendingByCount:
						// Both keys are descending, so the most used file comes first. Among files
						// with equal counts, the most recently accessed comes first.
						vCollection = (from rf in Database.Table<RecentFile>()
						               orderby rf.iAccessCount descending, rf.dLastAccessDate descending
						               select rf);
						break;
					#endregion
					// Any ordering not listed here returns null, not an empty list, so callers
					// must check for null.
					default:
						return null;
				}

				return vCollection.Cast<IRecentFile>().ToList();
			}

		}

		/// <summary>
		/// This method is used to get history items that are in the entire database
		/// </summary>
		/// <param name="pPath">This is a critical path to the directory</param>
		/// <param name="pName">This is a critical path to the directory</param>
		/// <param name="pOrder">This is an enumeration of all possible ordering that can be used</param>
		/// <returns>A collection IRecentItem objects</returns>
		public IEnumerable<IRecentItem> GetRecentFileHistory(string pPath, string pName, RecentFileOrder pOrder)
		{
			IEnumerable<IRecentItem> iReturn = null;
			lock (Database)
			{
				switch (pOrder)
				{
					#region AscendingByHistory
					case RecentFileOrder.AscendingByHistory:
						// There is one item per access row, so a file appears once for each
						// recorded access. A file with no access rows does not appear at all.
						iReturn = from rf in Database.Table<RecentFile>()
						          from rfa in rf.RecentFileAccess
						          orderby rfa.iAccessID
						          select new RecentItemHistory()
						          {
							          RecentFileAccess = rfa,
							          RecentFile = rf
						          };
						break;
					#endregion
					#region DescendingByHistory
					case RecentFileOrder.DescendingByHistory:
						iReturn = from rf in Database.Table<RecentFile>()
						          from rfa in rf.RecentFileAccess
						          orderby rfa.iAccessID descending
						          select new RecentItemHistory()
						          {
							          RecentFileAccess = rfa,
							          RecentFile = rf
						          };
						break;
					#endregion
					#region AscendingUpdatedToday
					case RecentFileOrder.AscendingUpdatedToday:
						// Both bounds are exclusive, so a last access stamped exactly at midnight
						// today is left out.
						var today1 = DateTime.Today;
						var tomorrow1 = DateTime.Today.AddDays(1);
						// The date filter is on the file's last access date, not on the access
						// row. So every history row of a file touched today is included, even
						// older ones.
						iReturn = from rf in Database.Table<RecentFile>()
						          from rfa in rf.RecentFileAccess
						          where rf.dLastAccessDate > today1 && rf.dLastAccessDate < tomorrow1
						          orderby rfa.iAccessID
						          select new RecentItemHistory()
						          {
							          RecentFileAccess = rfa,
							          RecentFile = rf
						          };
						break;
					#endregion
					#region DescendingUpdatedToday
					case RecentFileOrder.DescendingUpdatedToday:
						var today2 = DateTime.Today;
						var tomorrow2 = DateTime.Today.AddDays(1);

						iReturn = from rf in Database.Table<RecentFile>()
						          from rfa in rf.RecentFileAccess
						          where rf.dLastAccessDate > today2 && rf.dLastAccessDate < tomorrow2
						          orderby rfa.iAccessID descending
						          select new RecentItemHistory()
						          {
							          RecentFileAccess = rfa,
							          RecentFile = rf
						          };
						break;
					#endregion
				}

				return iReturn.ToList();
			}
		}

		/// <summary>
		/// Gets all of the pinned folders.
		/// </summary>
		/// <returns>The pinned folders.</returns>
		/// <param name="pCategoryID">P category I.</param>
		/// <param name="pOrder">P order.</param>
		public IEnumerable<IPinnedFolder> GetPinnedFolders(int pCategoryID, RecentFileOrder pOrder)
		{
			IEnumerable<PinnedFolder> categories = null;
			lock (Database)
			{
				switch (pOrder)
				{
					case RecentFileOrder.AscendingByFolder:
						// Folders are ordered by the string value of sPath.
						categories = Database.Table<PinnedFolder>().Where(pinnedFolder => pinnedFolder.iType == pCategoryID).OrderBy(pinnedFolder => pinnedFolder.sPath);
						break;

					case RecentFileOrder.DescendingByFolder:
						categories = Database.Table<PinnedFolder>().Where(pinnedFolder => pinnedFolder.iType == pCategoryID).OrderByDescending(pinnedFolder => pinnedFolder.sPath);
						break;
				}
				// The result is built inside the lock, so callers get a fixed list of folders
				// whose iType equals pCategoryID.
				return categories.Cast<IPinnedFolder>().ToList();
			}
		}

        /// <summary>
        /// Gets all of the pinned folders' items. Pinned folders contain items. Files are items, individually.
        /// </summary>
        /// <returns>The pinned folders' items.</returns>
        /// <param name="pCategoryID">P category I.</param>
        /// <param name="pOrder">P order.</param>
        public IEnumerable<IRecentItemPinnedFile> GetPinnedFoldersItem(int pCategoryID, RecentFileOrder pOrder)
        {
            lock (Database)
            {
                IEnumerable<IRecentItemPinnedFile> vReturn = null;
                switch (pOrder)
                {
                    case RecentFileOrder.DescendingByDate:
                        // .SelectMany causes each pinned file to be associated with its corresponding folder
                        vReturn = Database.Table<PinnedFolder>().SelectMany((PinnedFolder pinnedFolder) => pinnedFolder.PinnedFile, (PinnedFolder pinnedFolder, IPinnedFile pinnedFile) => new { pinnedFolder = pinnedFolder, pinnedFile = pinnedFile }).Where(a => a.pinnedFolder.iType == pCategoryID).OrderByDescending(a => a.pinnedFile.iPinnedFileID).Select(a => new RecentItemPinnedFile() { PinnedFile = a.pinnedFile });
                        break;

                    
                    case RecentFileOrder.DescendingByAlpha:
                        // File names are sorted in ascending order, from A to Z.
                        vReturn = Database.Table<PinnedFolder>().SelectMany((PinnedFolder pinnedFolder) => pinnedFolder.PinnedFile, (PinnedFolder pinnedFolder, IPinnedFile pinnedFile) => new { pinnedFolder = pinnedFolder, pinnedFile = pinnedFile }).Where(a => a.pinnedFolder.iType == pCategoryID).OrderBy(a => a.pinnedFile.sFileName).Select(a => new RecentItemPinnedFile() { PinnedFile = a.pinnedFile });
                        break;
                }
                return vReturn.ToList();
            }
        }

		/// <summary>
		/// Gets the pinned categories
		/// </summary>
		/// <returns>The pinned categories.</returns>
		public IEnumerable<IPinnedFolder> GetPinnedCategories()
		{
			lock (Database)
			{
				var vCollection = from pinnedFolder in Database.Table<PinnedFolder>()
				                  where pinnedFolder.iType == 1
				                  select pinnedFolder;

				return vCollection.Cast<IPinnedFolder>().ToList();
			}
		}

		/// <summary>
		/// Gets the category based on the name and category ID
		/// </summary>
		/// <returns>The category.</returns>
		/// <param name="pCategoryName">Category name.</param>
		/// <param name="pCategoryID">Category I.</param>
		public IPinnedFolder GetCategory(string pCategoryName, int pCategoryID)
		{
			lock (Database)
			{
				var collection = GetCategories(pCategoryName, pCategoryID);
				return collection.FirstOrDefault();
			}
		}

		/// <summary>
		/// Gets the categories based on the name and category ID
		/// </summary>
		/// <returns>The categories.</returns>
		/// <param name="pCategoryName">Category name.</param>
		/// <param name="pCategoryID">Category I.</param>
		public IEnumerable<IPinnedFolder> GetCategories(string pCategoryName, int pCategoryID)
		{
			lock (Database)
			{
				var vCollection = from pinnedFolder in Database.Table<PinnedFolder>()
				                  where pinnedFolder.sPath == pCategoryName && pinnedFolder.iType == pCategoryID
				                  select pinnedFolder;

				return vCollection.Cast<IPinnedFolder>().ToList();
			}
		}

		/// <summary>
		/// Gets the pinned files.
		/// </summary>
		/// <returns>The pinned files.</returns>
		/// <param name="pPinnedFolder">P pinned folder.</param>
		/// <param name="pFileName">P file name.</param>
		/// <param name="pPath">P path.</param>
		public IEnumerable<IPinnedFile> GetPinnedFiles(IPinnedFolder pPinnedFolder, string pFileName, string pPath)
		{
			lock (Database)
			{
				// This filters the folder's own PinnedFile collection rather than querying a
				// table, so it sees only what that object already holds.
				var vCollection = from pinnedFile in pPinnedFolder.PinnedFile
				                  where (pinnedFile.sFileName == pFileName && pinnedFile.sPath == pPath)
				                  select pinnedFile;

				return vCollection.ToList();
			}
		}

		/// <summary>
		/// Gets the referencing files.
		/// </summary>
		/// <returns>The referencing files.</returns>
		/// <param name="pFileName">P file name.</param>
		/// <param name="pPath">P path.</param>
		public IEnumerable<IPinnedFile> GetReferencingFiles(string pFileName, string pPath)
		{
			lock (Database)
			{
				// Only files inside folders with iType 1 are considered, and both name and path
				// must match exactly.
				var vCollection = from pinnedFile in Database.Table<PinnedFolder>()
				                 .SelectMany((PinnedFolder pinnedFolder) => pinnedFolder.PinnedFile, (PinnedFolder pinnedFolder, IPinnedFile pinnedFile) => new { pinnedFolder = pinnedFolder, pinnedFile = pinnedFile })
				                 .Where(a => a.pinnedFolder.iType == 1)
				                 .Where(a => a.pinnedFile.sFileName == pFileName)
				                 .Where(a => a.pinnedFile.sPath == pPath)
				                 select pinnedFile.pinnedFile;
				return vCollection.ToList();
			}
		}

		/// <summary>
		/// Gets the modified sync files for a given account, file name, and path
		/// </summary>
		/// <returns>A list of all modified sync files attached to a account hash, file name, and path</returns>
		public IEnumerable<IModifiedSyncFile> GetModifiedSyncFiles(string pAccountHash, string pFileName, string pPath)
		{
			lock (Database)
			{
				var vCollection = from file in Database.Table<ModifiedSyncFile>()
				                  where (file.sAccountHash == pAccountHash && file.sName == pFileName && file.sPath == pPath)
				                  select file;

				return vCollection.Cast<IModifiedSyncFile>().ToList();
			}
		}

		/// <summary>
		/// Gets the modified sync files.
		/// </summary>
		/// <returns>A list of all the modified sync files.</returns>
		public IEnumerable<IModifiedSyncFile> GetModifiedSyncFiles()
		{
			lock (Database)
			{
				var vCollection = from file in Database.Table<ModifiedSyncFile>()
				                  select file;

				return vCollection.Cast<IModifiedSyncFile>().ToList();
			}
		}

		/// <summary>
		/// Removes the item from the pinned files
		/// </summary>
		/// <param name="pRecent">This is the recent item that should be removed from the references</param>
		public void RemoveReferencingFiles(IRecentItem pRecent)
		{
			lock (Database)
			{
				// Only a RecentItemFile is handled. Any other item, or null, does nothing here.
				if (pRecent is RecentItemFile)
				{
					// The recent row is deleted first. After that, every pinned file with the same
					// name and path in an iType 1 folder is deleted too.
					var vRecentFile = (pRecent as RecentItemFile).RecentFile;
					if (vRecentFile != null)
						Delete(vRecentFile);

					var vReferenced = from a in Database.Table<PinnedFolder>()
					                          .SelectMany((PinnedFolder pinnedFolder) => pinnedFolder.PinnedFile, (PinnedFolder pinnedFolder, IPinnedFile pinnedFile) => new { pinnedFolder, pinnedFile })
					                          .Where(a => a.pinnedFolder.iType == 1)
					                          .Where(a => a.pinnedFile.sFileName == pRecent.Name)
					                          .Where(a => a.pinnedFile.sPath == pRecent.Path)
					                  select a.pinnedFile;

					foreach (var vItem in vReferenced)
					{
						Delete(vItem);
					}
				}
			}
		}

		/// <summary>
		/// Removes the file from recents.
		/// </summary>
		/// <param name="pFilename">P filename.</param>
		public void RemoveFileFromRecents(string pFilename)
		{
			// GetRecentItem returns null when the name has no directory. Both removal calls then
			// do nothing, because the type checks fail on null.
			IRecentItem recent = GetRecentItem(pFilename);
			// This call acts only on a RecentItemFile and the next only on a RecentItemPinnedFile.
			// The two run one after the other, with each taking the lock separately.
			RemoveReferencingFiles(recent);
			RemoveRecentsFile(recent);
		}

		/// <summary>
		/// Removes the item from the database
		/// </summary>
		/// <param name="pRecent">This is the recent item that should be removed from the database</param>
		public void RemoveRecentsFile(IRecentItem pRecent)
		{
			lock (Database)
			{
				//Only pinned file items are removed
				if (pRecent is RecentItemPinnedFile)
				{
					//Get the PinnedFile from the pRecent
					IPinnedFile pinnedFile = (pRecent as RecentItemPinnedFile).PinnedFile;

					//Remove the pinned file if there is one, then remove the recent files with the same name and path
					if (pinnedFile != null)
						Delete(pinnedFile);

					// Every recent row with this name and path is removed, duplicates included.
					var vQuery = from recentFile in Database.Table<RecentFile>().Where(recentFile => recentFile.sFileName == pRecent.Name).Where(recentFile => recentFile.sPath == pRecent.Path)
									 select recentFile;
					foreach (var vItem in vQuery)
					{
						Delete(vItem);
					}
				}
			}
		}

		/// <summary>
		/// Delete the specified database item.
		/// </summary>
		/// <param name="pItem">P item.</param>
		public void Delete<T>(T pItem) where T : class
		{
			lock (Database)
			{
				// The lock keeps writes from interleaving with reads on the shared connection.
				Database.Delete(pItem);

			}
		}

		/// <summary>
		/// Insert the specified database item.
		/// </summary>
		/// <param name="pItem">P item.</param>
		public void Insert<T>(T pItem) where T : class
		{
			lock (Database)
			{
				Database.Insert(pItem);
			}
		}

		/// <summary>
		/// Update the specified database item.
		/// </summary>
		/// <param name="pItem">P item.</param>
		public void Update<T>(T pItem) where T : class
		{
			lock (Database)
			{
				Database.Update(pItem);
			}
		}
	}
}
