/*
 * Carries the cloud entity fetched by a linked-entity download back to the caller.
 */
using Mirilix.Framework.Doc.Interface;
using TelbeNix;

namespace PlatformCommon
{
    public class DownloadLinkedEntityResponse : CloudOperationResponse
    {
        public DownloadLinkedEntityResponse() { }
        public ACloudStorageEntity CloudEntity { get; set; }
    }
}
