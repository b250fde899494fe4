/*
 * Defines the vocabulary of sync work: an operation's category, its priority, its life-cycle
 * state, and the operation contract itself. An operation has PreExecute, Execute and PostExecute
 * steps and a category assigned through SetCategory. It also carries a cancellation token plus
 * conflict, warning and resolution flags.
 */
namespace Mirilix.PDF.Sync.Operation
{
    using Mirilix.Framework.Doc.Interface;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Members take implicit values from 0 for Exception up to 11 for KeepBoth, so reordering them
    /// changes the numbers.
    /// </summary>
    public enum SyncCategoryType
    {
        Exception,
        OpenFileConflict,
        UnsavedChangesWarning,
        FileModifiedConflict,
        Checkin,
        RemoveLocalItem,
        RemoveRemoteItem,
        UploadItem,
        AddLocalItem,
        AddRemoteItem,
        DownloadItem,
        KeepBoth,
    }

    /// <summary>
    /// The implicit values 0 to 5 put every local priority below every remote one, so a numeric
    /// comparison ranks RemoteNormal above LocalUrgent.
    /// </summary>
    public enum SyncOperationPriority
    {
        LocalNormal,
        LocalHigh,
        LocalUrgent,
        RemoteNormal,
        RemoteHigh,
        RemoteUrgent
    }

    public enum SyncOperationState
    {
        Ready,
        Executing,
        Queued,
        Exception,
        Complete
    }

    public interface ISyncCategory
    {
        string Name { get; }

        string Description { get; }

        SyncCategoryType CategoryType { get; }

        SyncOperationPriority Priority { get; }

        List<ISyncResolution> GetPossibleResolutions();
    }

    public interface ISyncOperation
    {
        void Execute();

        void PreExecute();

        void PostExecute();

        void SetCategory(ISyncCategory pCategory);

        ISyncFile SyncFile { get; set; }

        ISyncConnection SyncConnection { get; set; }

        ACloudStorageDocument Document { get; }

        bool IsExecuting { get; }

        bool HasProgress { get; }

        SyncOperationPriority Priority { get; }

        string Name { get; }

        string Description { get; }

        ISyncCategory Category { get; }

        bool IsConflict { get; }

        Exception Exception { get; set; }

        string Icon { get; }

        SyncOperationState State { get; set; }

        bool ConflictResolved { get; set; }

        bool MarkedForResolve { get; }

        bool IsWarning { get; }

        string CheckInComment { get; set; }

        CancellationToken Token { get; set; }

        bool IsDownload { get; }

        void Invalidate(ISyncResolution pResolution);

        void Cancel();

        bool IsCancelled { get; }
    }
}
