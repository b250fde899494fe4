using System;

namespace SQLite
{
    /// <summary>
    /// Opens the SQLite database with the specific flags.  This enumeration defines 
    /// the same lower-level  
    /// SQLITE_OPEN_* bit masks used when opening a connection.
    /// </summary>
    [Flags]
    public enum SQLiteOpenFlags
    {
        /// <summary>
        /// OpenReadOnly is used to open a db in readonly mode
        /// </summary>
        ReadOnly = 0x00000001,
        /// <summary>
        /// OpenReadWrite open a database for read-write and will fail if it does not already exist
        /// </summary>
        ReadWrite = 0x00000002,
        /// <summary>
        /// OpenCreate opens a database for read-write and will create it if it does not already exist
        /// </summary>
        Create = 0x00000004,
        /// <summary>
        /// Database connection is opened in multi-thread mode without the serialized mutex.
        /// </summary>
        NoMutex = 0x00008000,
        /// <summary>
        /// Database connection is in the serialized mutex mode. 
        /// This is the safest mode, but it has a performance 
        /// penalty for every access. 
        /// </summary>
        FullMutex = 0x00010000,
        /// <summary>
        /// Open the database in shared-cache mode.
        /// </summary>
        SharedCache = 0x00020000,
        /// <summary>
        /// Open the database in private-cache mode.
        /// </summary>
        PrivateCache = 0x00040000,
        /// <summary>
        /// Sets the default file protection for the newly created database and all of its journals.
        /// </summary>
        ProtectionComplete = 0x00100000,
        /// <summary>
        /// Sets the default file protection for the newly created database and all of its journals.
        /// </summary>
        ProtectionCompleteUnlessOpen = 0x00200000,
        /// <summary>
        /// Sets the default file protection for the newly created database and all of its journals.
        /// </summary>
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        /// <summary>
        /// Sets the default file protection for the newly created database and all of its journals to no file protection.
        /// </summary>
        ProtectionNone = 0x00400000
    }
}
