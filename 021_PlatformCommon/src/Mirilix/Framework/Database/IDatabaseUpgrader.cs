using SQLite;

namespace Mirilix.Framework.Database
{
    /// <summary>
    /// Brings the database to the current schema.
    /// </summary>
    public interface IDatabaseUpgrader
    {
        /// <summary>
        /// Upgrades the database provided.
        /// </summary>
        /// <param name="pConnection">The connection to the database</param>
        void Upgrade(SQLiteConnection pConnection);
    }
}
