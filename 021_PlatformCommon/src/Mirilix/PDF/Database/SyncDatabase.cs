using System;

namespace Mirilix.PDF.Database {

	/// <summary>
	/// The sync tables (ModifiedSyncFile) live in the file access database, so the sync database
	/// shares its connection; sync connections and file records are .bsmx files, not tables.
	/// </summary>
	public class SyncDatabase : DatabaseInstance {

		public SyncDatabase () {
		}

		public override void Setup (Boolean pOverwrite) {
			if (pOverwrite) {
				DatabaseManager.FileAccessDatabase.Setup (true);
			}
			Database = DatabaseManager.FileAccessDatabase.Database;
		}

		public override int Version {
			get {
				return DatabaseManager.FileAccessDatabase.Version;
			}
		}
	}
}
