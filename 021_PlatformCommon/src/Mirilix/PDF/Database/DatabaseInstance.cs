using System;

using SQLite;

namespace Mirilix.PDF.Database
{
    public interface IDataStoreOperation<T> where T : class
    {
        /// <summary>
        /// Runs the operation and returns its result.
        /// </summary>
        T Execute();
    }

    public interface IDatabaseInstance
    {
        /// <summary>
        /// Sets up the database.
        /// </summary>
        /// <param name="pOverwrite">Whether or not the database SHOULD be overwritten if it exists.</param>
        void Setup( bool pOverwrite = false );

        SQLiteConnection Database { get; }
        /// <summary>
        /// Version and UserVersion are read separately.
        /// </summary>
        int Version { get; }
        int UserVersion { get; }
    }
}
