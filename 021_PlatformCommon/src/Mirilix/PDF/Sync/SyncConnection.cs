using Mirilix.Apple.PDF;
using System;
using System.Runtime.Serialization;

namespace Mirilix.PDF.Sync
{
    /// <summary>
    /// A saved link between a local path and a cloud account, stored as a .bsmx record by the sync
    /// data store.
    /// </summary>
    [DataContract]
    public class SyncConnection : ISyncConnection
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public DateTime LastSyncTime { get; set; }

        [DataMember]
        public bool IsDirectory { get; set; }

        [DataMember]
        public string AccountHash { get; set; }

        [DataMember]
        public string ServiceName { get; set; }

        [DataMember]
        public bool DownloadOnly { get; set; }

        [DataMember]
        public bool DeleteLocalFiles { get; set; }

        [DataMember]
        public SyncConflictPolicyType ConflictPolicy { get; set; }
    }
}
