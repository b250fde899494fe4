/*
 * Record of one file or folder tracked by cloud sync, tying a local path to its server path,
 * account and sync connection. It keeps server and local modification dates, a revision, a sync
 * State and a file state. It holds CheckoutState alongside a separate LocalCheckoutState, plus
 * exclusion, directory, size and file count fields.
 */
namespace Mirilix.PDF.Sync
{
    using System;

    public interface ISyncFile
    {
        int ID { get; set; }

        int SyncConnectionID { get; set; }

        string Name { get; set; }

        string Path { get; set; }

        string ServerPath { get; set; }

        string ServiceFilePathSimple { get; set; }

        DateTime ServerModificationDate { get; set; }

        DateTime LocalModificationDate { get; set; }

        string Revision { get; set; }

        string CloudServiceName { get; set; }

        string AccountName { get; set; }

        bool IsCloudFile { get; set; }

        string UserName { get; set; }

        bool IsDirectory { get; set; }

        string AccountHash { get; set; }

        int FileCount { get; set; }

        long FileSize { get; set; }

        string FullLocalFile { get; set; }
        string RelativePath { get; set; }

        SyncStateType State { get; set; }

        bool IsExcluded { get; set; }

        Mirilix.Framework.Doc.Interface.FileStateType FileState { get; set; }

        Mirilix.Framework.Doc.Interface.ACheckoutState.CheckoutStateEnu CheckoutState { get; set; }

        Mirilix.Framework.Doc.Interface.ACheckoutState.CheckoutStateEnu LocalCheckoutState { get; set; }

        string FileID { get; set; }

        /// <summary>
        /// This is getter only, while every other member of the interface is settable.
        /// </summary>
        bool IsLocalOnly { get; }
    }
}
