/*
 * Holds one sync record as plain get/set properties marked for data-contract serialization, so the
 * whole record except the computed IsLocalOnly is written and read back as a unit. No member
 * checks or links values: paths, dates, revision, account and checkout fields are stored exactly
 * as set. Keeping them consistent with each other, such as Path against RelativePath and
 * FullLocalFile, is left to the code that fills the record.
 */
namespace Mirilix.PDF.Sync
{
    using System;
    using System.Runtime.Serialization;
    using Mirilix.Framework.Doc.Interface;

    /// <summary>
    /// Sync record for one cloud file or folder, stored as a .bsmx record beside the mirrored
    /// server tree.
    /// </summary>
    [DataContract]
    public class SyncFile : ISyncFile
    {
        /// <summary>
        /// No DataMember sets an Order, so data-contract serializers write the members
        /// alphabetically; moving properties inside the class leaves the stored form unchanged, but
        /// renaming one changes its element name, and older records then leave it at its default.
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int SyncConnectionID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string ServerPath { get; set; }

        [DataMember]
        public string ServiceFilePathSimple { get; set; }

        /// <summary>
        /// Both dates are stored with whatever DateTimeKind the caller gave them; nothing here
        /// converts between local and universal time.
        /// </summary>
        [DataMember]
        public DateTime ServerModificationDate { get; set; }

        [DataMember]
        public DateTime LocalModificationDate { get; set; }

        [DataMember]
        public string Revision { get; set; }

        [DataMember]
        public string CloudServiceName { get; set; }

        [DataMember]
        public string AccountName { get; set; }

        [DataMember]
        public bool IsCloudFile { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public bool IsDirectory { get; set; }

        [DataMember]
        public string AccountHash { get; set; }

        [DataMember]
        public int FileCount { get; set; }

        [DataMember]
        public long FileSize { get; set; }

        [DataMember]
        public string FullLocalFile { get; set; }

        [DataMember]
        public string RelativePath { get; set; }

        [DataMember]
        public SyncStateType State { get; set; }

        [DataMember]
        public bool IsExcluded { get; set; }

        [DataMember]
        public FileStateType FileState { get; set; }

        /// <summary>
        /// CheckoutState and LocalCheckoutState are two independent values of the same enum, and
        /// only CheckoutState feeds IsLocalOnly.
        /// </summary>
        [DataMember]
        public ACheckoutState.CheckoutStateEnu CheckoutState { get; set; }

        [DataMember]
        public ACheckoutState.CheckoutStateEnu LocalCheckoutState { get; set; }

        [DataMember]
        public string FileID { get; set; }

        /// <summary>
        /// A record that was never uploaded exists only on this device.
        /// </summary>
        public bool IsLocalOnly
        {
            // Computed on every read and carrying no DataMember, so it is never stored; it follows
            // CheckoutState at once when that property is set.
            get { return CheckoutState == ACheckoutState.CheckoutStateEnu.NotUploadedToServer; }
        }
    }
}
