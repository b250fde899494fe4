/*
 * A sync connection links a path to a cloud account by AccountHash and ServiceName and keeps its
 * last sync time, download-only and delete-local flags and conflict policy.
 */
using Mirilix.Apple.PDF;
using System;

namespace Mirilix.PDF.Sync
{
    public interface ISyncConnection
    {
        int ID { get; set; }
        string Name { get; set; }
        string Path { get; set; }
        DateTime LastSyncTime { get; set; }
        bool IsDirectory { get; set; }
        string AccountHash { get; set; }
        string ServiceName { get; set; }
        bool DownloadOnly { get; set; }
        bool DeleteLocalFiles { get; set; }
        SyncConflictPolicyType ConflictPolicy { get; set; }
    }
}
