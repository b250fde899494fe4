/*
 * States that sync items report, from Added through Ignore.
 */
namespace Mirilix.PDF.Sync
{
    using System;
    using System.ComponentModel;

    public enum SyncStateType
    {
        Added,
        Ready,
        Executing,
        Downloading,
        Uploading,
        PendingDownload,
        PendingUpload,
        /// <summary>
        /// DescriptionAttribute readers get "In Progress", but ToString still yields InProgress.
        /// </summary>
        [Description("In Progress")] InProgress,
        Scanning,
        Paused,
        Exception,
        Conflict,
        PendingDelete,
        Ignore
    }
}
