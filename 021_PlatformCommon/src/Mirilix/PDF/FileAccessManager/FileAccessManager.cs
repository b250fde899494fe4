/*
 * Contracts for recent-file access: the manager finds a recent item by full file name, records or
 * drops modified sync files, and removes files from recents; each item is a read-only record with
 * paths, revision, and local and server modification dates.
 */
using System;
using Mirilix.PDF.Sync;

namespace Mirilix.PDF.FileAccessManager {

    public interface IFileAccessManager {

        IRecentItem FindRecentItem(string pFullFileName);

        void AddModifiedSyncFile(ISyncFile pSyncFile);

        void DeleteModifiedSyncFile(ISyncFile pSyncFile);

        /// <summary>
        /// Remove the file from recents
        /// </summary>
        /// <param name="pFilename"></param>
        void RemoveFileFromRecents(string pFilename);
    }

    public interface IRecentItem {

        string FullPath { get; }

        string Name { get; }

        string LocalPath { get; }

        string Revision { get; }

        DateTime LocalModificationDate { get; }

        DateTime ServerModificationDate { get; }
    }
}
