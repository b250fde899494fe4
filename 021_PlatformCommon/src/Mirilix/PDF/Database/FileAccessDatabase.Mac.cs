using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Framework.Database;
using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;
using Mirilix.PDF.Framework.User;
using PlatformCommon;
using SQLite;

namespace Mirilix.PDF.Database {

	/// <summary>
	/// Local store of recent and pinned files, folders and modified sync files, seeded by copying a
	/// bundled database file.
	/// </summary>
	public class FileAccessDatabase : DatabaseInstance {
		private IDatabaseDescriptor m_oDatabaseDescriptor;

		public FileAccessDatabase (IDatabaseDescriptor pDatabaseDescriptor) {
			m_oDatabaseDescriptor = pDatabaseDescriptor;
		}

		public override void Setup (bool pOverwrite = false) {
			String sRevuLocation = Mirilix.Framework.Redline.Core.Container.BundleManager.PathForResource ("/Database/RevuDB", "db");

			String sLocation = m_oDatabaseDescriptor.Location;
			String sFileName = Path.Combine (sLocation, "RevuDB.db");
			// Overwrite deletes the file and then its folder; Directory.Delete without recursion
			// throws when other files remain in that folder.
			if (pOverwrite && File.Exists (sFileName)) {
				File.Delete (sFileName);
				Directory.Delete (sLocation);
				// Drops the old connection so the block below reopens it against the fresh copy.
				if (Database != null) {
					Database.Dispose ();
					Database = null;
				}
			}

			if (!Directory.Exists (sLocation)) {
				Directory.CreateDirectory (sLocation);
			}

			if (!File.Exists (sFileName)) {
				// The bundled copy is used only when no database exists yet, so existing user data
				// is kept.
				File.Copy (sRevuLocation, sFileName);
			}

			if (Database == null) {
				Database = new SQLiteConnection (sFileName, true);
				// CreateTable in SQLite-net creates missing tables and adds missing columns, so
				// models can gain fields without a separate upgrader.
				Database.CreateTable<RecentFile> ();
				Database.CreateTable<RecentFileAccess> ();
				Database.CreateTable<PinnedFile> ();
				Database.CreateTable<PinnedFolder> ();
				Database.CreateTable<ModifiedSyncFile> ();

				// Fires OnDatabaseDisposed after every new connection, which tells listeners to
				// drop anything tied to an old connection.
				DatabaseManager.DoDatabaseDisposed (this);
			}
			// Upgrades run on every Setup, including on an existing connection.
			using (FileAccessDatabaseUpgrade pUpgrader = new FileAccessDatabaseUpgrade (this))
			{
				pUpgrader.Upgrade ();
			}
		}

		public override int Version {
			get {
				return 1;
			}
		}
	}

	/// <summary>
	/// FileAccessDatabaseUpgrade upgrades the FileAccessDatabase
	/// </summary>
	public class FileAccessDatabaseUpgrade : UpgradeDatabase {

		public FileAccessDatabaseUpgrade (IDatabaseInstance pInstance) : base (pInstance) {
			// Upgraders are keyed by the version they start from: 0 leads to 1 and 1 leads to 2.
			AddUpgrader (0, new UpgradeFileAccessDatabaseZeroToOne ());
			AddUpgrader (1, new UpgradeFileAccessDatabaseOneToTwo ());
		}
	}

	/// <summary>
	/// UpgradeFileAccessDatabaseZeroToOne upgrades the databse from Zero to one
	/// </summary>
	public class UpgradeFileAccessDatabaseZeroToOne : IDatabaseUpgrader {

		public UpgradeFileAccessDatabaseZeroToOne () { }

		public void Upgrade (SQLiteConnection pConnection) {

			// Locks on the connection, the same object the model getters lock on, so those queries
			// cannot run during the rewrite.
			lock (pConnection) {

				TableQuery<RecentFile> oRecentFiles = pConnection.Table<RecentFile> ();

				foreach (RecentFile oRecentFile in oRecentFiles) {

					Boolean bFound = false;

					// Matches each recent path against every cloud account prefix; the first match
					// marks the file as cloud and stops the search.
					foreach (KeyValuePair<String, ACloudStorageService> oStorage in Mirilix.Framework.Redline.Core.DocumentInterfaceManager.DocumentServices) {

						foreach (ACloudStorageAccount oStorageAccounts in oStorage.Value.Accounts) {

							if (oStorageAccounts.HasPrefix && oRecentFile.sPath.StartsWith (oStorageAccounts.Prefix)) {

								oRecentFile.sCloudServiceName = oStorage.Value.Name;
								oRecentFile.sUserName = oStorageAccounts.Credentials.Username;
								oRecentFile.bIsCloudFile = true;
								bFound = true;
								break;
							} else {

								// A non-matching account resets the fields, so a file with no
								// match at all ends with empty cloud fields and is marked local.
								oRecentFile.sCloudServiceName = string.Empty;
								oRecentFile.sUserName = string.Empty;
								oRecentFile.bIsCloudFile = false;
							}

						}

						if (bFound) {
							break;
						}
					}
					// Every row is written back, matched or not.
					pConnection.Update (oRecentFile);
				}
			}
			// Runs outside the lock, after all rows are written.
			UpgradeDatabase.UpdateVersion (1, pConnection);
		}
	}

	/// <summary>
	/// UpgradeFileAccessDatabaseOneToTwo upgrades the database from one to two
	/// </summary>
	public class UpgradeFileAccessDatabaseOneToTwo : IDatabaseUpgrader {

		public UpgradeFileAccessDatabaseOneToTwo () { }

		/// <summary>
		/// Does nothing, so the stored version is not moved past 1 here.
		/// </summary>
		public void Upgrade (SQLiteConnection pConnection) {
		}
	}

	/// <summary>
	/// Database Model RecentFile represents Recent File in the File Access Database
	/// </summary>
	public class RecentFile : IRecentFile {

		public RecentFile () { }

		/// <summary>
		/// The local modification date, revision, cloud fields and directory flag are not set by
		/// this constructor and keep their defaults.
		/// </summary>
		public RecentFile (long pFileID, String pPath, String pFileName, DateTime pLastAccess, DateTime pModificationDate, int pAccessCount, String pLocalTmpPath, RecentFileType pType) {
			iFileID = pFileID;
			sPath = pPath;
			sFileName = pFileName;
			dLastAccessDate = pLastAccess;
			iAccessCount = pAccessCount;
			sLocalTmpPath = pLocalTmpPath;
			dServerModificationDate = pModificationDate;
			eRecentFileType = pType;
		}

		/// <summary>
		/// FileID represents the primary key
		/// </summary>  
		[Indexed ()]
		[PrimaryKey]
		public long iFileID {
			get;
			set;
		}

		/// <summary>
		/// Path represents the path of the Recent File
		/// </summary>  
		public String sPath {
			get;
			set;
		}

		/// <summary>
		/// FileName represents the name of the Recent File
		/// </summary>  
		public String sFileName {
			get;
			set;
		}

		/// <summary>
		/// LastAccessDate represents the date when the file was last accessed
		/// </summary>  
		public DateTime dLastAccessDate {
			get;
			set;
		}

		/// <summary>
		/// AccessCount represents the amount of times this file has been accessed 
		/// </summary>  
		public int iAccessCount {
			get;
			set;
		}

		/// <summary>
		/// LocalTmpPath represents the downloaded location of this file 
		/// </summary>  
		public String sLocalTmpPath {
			get;
			set;
		}

		/// <summary>
		/// ServerModificationDate represents the date on which the server last modified the file 
		/// </summary>  
		public DateTime dServerModificationDate {
			get;
			set;
		}

		/// <summary>
		/// LocalModificationDate represents the date on which Revu last modified the file 
		/// </summary>  
		public DateTime dLocalModificationDate {
			get;
			set;
		}

		/// <summary>
		/// Revision represents the revision of the current file 
		/// </summary>  
		public String sRevision {
			get;
			set;
		}

		/// <summary>
		/// CloudServiceName represents the service for the account on which this file is stored 
		/// </summary>  
		public String sCloudServiceName {
			get;
			set;
		}

		/// <summary>
		/// IsCloudFile is set to true if the current file is on the cloud
		/// </summary>  
		public Boolean bIsCloudFile {
			get;
			set;
		}

		/// <summary>
		/// Username represents the username of the account on which this file is stored 
		/// </summary>  
		public String sUserName {
			get;
			set;
		}

		/// <summary>
		/// IsDirectory is set to true if the current file is a directory
		/// </summary>  
		public Boolean bIsDirectory {
			get;
			set;
		}

		/// <summary>
		/// FileType represents the type of file
		/// usually this is RecentPDF 
		/// </summary>  
		public RecentFileType eRecentFileType {
			get;
			set;
		}

		/// <summary>
		/// RecentFileAccess represents a list of RecentFileAccess which shares a unique FileID( only this RecentFile )
		/// If no record of recent file access is present an empty list will be returned
		/// </summary>  
		public System.Collections.Generic.List<IRecentFileAccess> RecentFileAccess {
			// Queries the database on every read; it returns a new list, empty when there are no
			// matches.
			get {
				lock (DatabaseManager.FileAccessDatabase.Database) {
					TableQuery<RecentFileAccess> oFileTable = DatabaseManager.FileAccessDatabase.Database.Table<RecentFileAccess> ().
						Where (rfa => rfa.iFileID == this.iFileID);
					return oFileTable.ToList<RecentFileAccess, IRecentFileAccess> ();
				}
			}
		}
	}

	/// <summary>
	/// Database Model RecentFileAccess represents Recent File Access in the File Access Database
	/// </summary>
	public class RecentFileAccess : IRecentFileAccess {

		public RecentFileAccess () { }

		/// <summary>
		/// AccessID represents the primary key
		/// </summary>  
		[Indexed ()]
		[PrimaryKey]
		public long iAccessID {
			get;
			set;
		}

		/// <summary>
		/// FileID represents the primary key of RecentFile
		/// </summary>  
		public long iFileID {
			get;
			set;
		}

		/// <summary>
		/// RecentFile represents the recent file associated with this access
		/// </summary>  
		public IRecentFile RecentFile {
			get {
				lock (DatabaseManager.FileAccessDatabase.Database) {
					TableQuery<RecentFile> oFile = DatabaseManager.FileAccessDatabase.Database.Table<RecentFile> ().
						Where (rf => rf.iFileID == this.iFileID);
					// Null when no recent file has this id.
					return oFile.FirstOrDefault ();
				}
			}
		}
	}

	/// <summary>
	/// Database Model PinnedFile represents Pinned File in the File Access Database
	/// </summary>
	public class PinnedFile : IPinnedFile {

		public PinnedFile () { }

		/// <summary>
		/// PinnedFileID represents the primary key
		/// </summary>  
		[Indexed ()]
		[PrimaryKey]
		public long iPinnedFileID {
			get;
			set;
		}

		/// <summary>
		/// PinnedFolderID represents the foreign key
		/// </summary>  
		public long iPinnedFolderID {
			get;
			set;
		}

		/// <summary>
		/// Path represents the path of the Recent File
		/// </summary>  
		public String sPath {
			get;
			set;
		}

		/// <summary>
		/// FileName represents the name of the Recent File
		/// </summary>  
		public String sFileName {
			get;
			set;
		}

		/// <summary>
		/// LocalTmpPath represents the downloaded location of this file 
		/// </summary>  
		public String sLocalTmpPath {
			get;
			set;
		}

		/// <summary>
		/// IsDirectory is set to true if the current file is a directory
		/// </summary>  
		public Boolean bIsDirectory {
			get;
			set;
		}

		/// <summary>
		/// FileType represents the type of file
		/// usually this is RecentPDF 
		/// </summary>  
		public RecentFileType eRecentFileType {
			get;
			set;
		}

		/// <summary>
		/// PinnedFolder represents the pinned folder associated with this file
		/// </summary>  
		public IPinnedFolder PinnedFolder {
			get {
				lock (DatabaseManager.FileAccessDatabase.Database) {
					TableQuery<PinnedFolder> oFolder = DatabaseManager.FileAccessDatabase.Database.Table<PinnedFolder> ().
						Where (pf => pf.iPinnedFolderID == this.iPinnedFolderID);
					// Null when no folder has this id.
					return oFolder.FirstOrDefault ();
				}
			}
		}
	}

	/// <summary>
	/// Database Model PinnedFolder represents Pinned Folder in the File Access Database
	/// </summary>
	public class PinnedFolder : IPinnedFolder {

		public PinnedFolder () { }

		/// <summary>
		/// PinnedFolderID represents the primary key
		/// </summary>  
		[Indexed ()]
		[PrimaryKey]
		public long iPinnedFolderID {
			get;
			set;
		}

		/// <summary>
		/// Path represents the path of the Pinned Folder
		/// </summary>  
		public String sPath {
			get;
			set;
		}

		/// <summary>
		/// Type represents the the type of this pinned folder ( usually custom )
		/// </summary>  
		public int iType {
			get;
			set;
		}

		/// <summary>
		/// Collapsed is set to true if it is collapsed
		/// </summary>  
		public Boolean bCollapsed {
			get;
			set;
		}

		/// <summary>
		/// PinnedFile contains list of files in this folder
		/// </summary>  
		public System.Collections.Generic.List<IPinnedFile> PinnedFile {
			get {
				lock (DatabaseManager.FileAccessDatabase.Database) {
					// Queries the database on every read, with the same lock as the other model
					// getters.
					TableQuery<PinnedFile> oPinnedFileTable = DatabaseManager.FileAccessDatabase.Database.Table<PinnedFile> ().
						Where (pf => pf.iPinnedFolderID == this.iPinnedFolderID);
					return oPinnedFileTable.ToList<PinnedFile, IPinnedFile> ();
				}
			}
		}
	}

	/// <summary>
	/// Database Model ModifiedSyncFile represents a list of modified files in the Sync Database
	/// </summary>
	public class ModifiedSyncFile : IModifiedSyncFile {

		public ModifiedSyncFile () { }

		/// <summary>
		/// Primary key
		/// </summary>  
		[Indexed ()]
		[PrimaryKey]
		public long iSyncFileID {
			get;
			set;
		}

		/// <summary>
		/// Path to the file
		/// </summary>  
		public String sPath {
			get;
			set;
		}

		/// <summary>
		/// The file name
		/// </summary>  
		public String sName {
			get;
			set;
		}


		/// <summary>
		/// Hash of the Account that this file is stored under
		/// </summary>  
		public String sAccountHash {
			get;
			set;
		}
	}
}
