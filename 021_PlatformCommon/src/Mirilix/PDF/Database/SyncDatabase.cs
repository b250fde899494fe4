using System;

namespace Mirilix.PDF.Database {

	/// <summary>
	/// The sync tables (ModifiedSyncFile) live in the file access database, so the sync database
	/// shares its connection; sync connections and file records are .bsmx files, not tables.
	/// </summary>
	public class SyncDatabase : DatabaseInstance {

		public SyncDatabase () {
		}

		/// <summary>
		/// Takes the file access database's connection; that database owns the file, so
		/// overwriting it is left to its own Setup.
		/// </summary>
		public override void Setup (Boolean pOverwrite) {
			Database = DatabaseManager.FileAccessDatabase.Database;
		}

		public override int Version {
			get {
				return DatabaseManager.FileAccessDatabase.Version;
			}
		}
	}
}
