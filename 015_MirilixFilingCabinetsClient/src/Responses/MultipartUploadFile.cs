namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// The response to a multipart upload request. It has one URL for each part; UploadId and
    /// UploadGuid are sent back with the part ETags when the upload is completed.
    /// </summary>
    public class MultipartUploadFile 
    {
        /// <summary>
        /// Gets or sets AcquireUploadGuid.
        /// Uniquely Identifies a file to upload.
        /// </summary>
        public string UploadGuid { get; set; }
        /// <summary>
        /// Gets or sets CurrentTime
        /// current time for client.
        /// </summary>
        public string CurrentTime { get; set; }

        /// <summary>
        /// Gets or sets UploadId.
        /// Upload identifier of the file to upload.
        /// </summary>
        public string UploadId { get; set; }

        /// <summary>
        /// Gets or sets list of acquired upload urls for the parts of the file to be uploaded.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> UploadPartUrls { get; set; }
    }
}
