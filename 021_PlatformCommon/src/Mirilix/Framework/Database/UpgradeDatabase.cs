using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.PDF.Database;
using SQLite;

namespace Mirilix.Framework.Database
{
    /// <summary>
    /// Base of a database's upgrade: holds one upgrader per version it starts from and runs them in
    /// order from the version stored in the database file.
    /// </summary>
    public class UpgradeDatabase : IDisposable
    {
        private IDatabaseInstance m_oInstance;
        private SortedDictionary<int, IDatabaseUpgrader> m_oUpgraders = new SortedDictionary<int, IDatabaseUpgrader>();

        public UpgradeDatabase(IDatabaseInstance pInstance)
        {
            m_oInstance = pInstance;
        }

        /// <summary>
        /// Adds the upgrader that starts from the given version.
        /// </summary>
        protected void AddUpgrader(int pFromVersion, IDatabaseUpgrader pUpgrader)
        {
            m_oUpgraders[pFromVersion] = pUpgrader;
        }

        /// <summary>
        /// Runs, in order, every upgrader that starts at or above the stored user version.
        /// </summary>
        public void Upgrade()
        {
            int iVersion = m_oInstance.UserVersion;
            foreach (KeyValuePair<int, IDatabaseUpgrader> oUpgrader in m_oUpgraders)
            {
                if (oUpgrader.Key >= iVersion)
                {
                    oUpgrader.Value.Upgrade(m_oInstance.Database);
                }
            }
        }

        /// <summary>
        /// Stores the given version as the database file's user version.
        /// </summary>
        public static void UpdateVersion(int pVersion, SQLiteConnection pConnection)
        {
            // PRAGMA takes no parameters; the version is an integer formatted here.
            pConnection.Execute("PRAGMA user_version = " + pVersion.ToString(CultureInfo.InvariantCulture) + ";");
        }

        public void Dispose()
        {
            m_oUpgraders.Clear();
            m_oInstance = null;
        }
    }
}
