/*
 * Defines the base for SQLite-backed database instances and a static registry that creates and
 * sets up the file-access and sync databases the first time each is read. Subclasses supply Setup
 * and Version and assign the connection through the protected setter of Database, while
 * UserVersion reads the version stored in the database file itself. DoDatabaseDisposed forwards an
 * instance to whoever subscribed to OnDatabaseDisposed.
 */
using System;

namespace Mirilix.PDF.Database {

	/// <summary>
	/// Handles the database instances of this application
	/// </summary>
	public abstract class DatabaseInstance : IDatabaseInstance {

		private SQLite.SQLiteConnection m_oConnection;

		public DatabaseInstance () {
		}

		public abstract void Setup (Boolean pOverwrite);

		public virtual SQLite.SQLiteConnection Database {
			get {
				return m_oConnection;
			}
			protected set {
				m_oConnection = value;
			}
		}

		public abstract int Version {
			get;
		}

		public virtual int UserVersion {
			get {
				SQLite.SQLiteCommand oCommand = new SQLite.SQLiteCommand (Database);
				oCommand.CommandText = DatabaseManager.SQL_PRAGMA_USER_VERSION + ";";
				return oCommand.ExecuteScalar<int> ();
			}
		}
	}

	/// <summary>
	/// DatabaseManager handles the Database instances
	/// </summary>
	public static class DatabaseManager {

		public delegate void DatabaseChangedHandler (IDatabaseInstance pInstance);

		static long s_iLastID;
		static IDatabaseInstance s_oFileAccessDatabase;

		static IDatabaseInstance s_oSyncDatabase;

		public static event DatabaseChangedHandler OnDatabaseDisposed;

		public static void DoDatabaseDisposed (IDatabaseInstance pInstance) {
			if (OnDatabaseDisposed != null) {
				OnDatabaseDisposed (pInstance);
			}
		}

		public static IDatabaseInstance FileAccessDatabase {
			get {
				if (s_oFileAccessDatabase == null) {
					var oDescriptor = Mirilix.Framework.Redline.Factory.GetFileAccessDatabaseDescriptor ();
					s_oFileAccessDatabase = new FileAccessDatabase (oDescriptor);
					s_oFileAccessDatabase.Setup (false);
				}
				return s_oFileAccessDatabase;
			}
		}

		public static IDatabaseInstance SyncDatabase {
			get {
				if (s_oSyncDatabase == null) {
					s_oSyncDatabase = new SyncDatabase ();
					s_oSyncDatabase.Setup (false);
				}
				return s_oSyncDatabase;
			}
		}

		/// <summary>
		/// Each call returns a value greater than the last one returned: with s_iLastID at 1000,
		/// current ticks of 1000 give 1001, while ticks of 1005 give 1005.
		/// </summary>
		public static long GetUniqueID () {
			long id = DateTime.Now.Ticks;
			if (id <= s_iLastID) {
				s_iLastID++;
			} else {
				s_iLastID = id;
			}
			return s_iLastID;
		}

		internal static readonly String SQL_PRAGMA_USER_VERSION = "PRAGMA user_version";
	}
}
