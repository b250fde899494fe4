namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// The response to a single-part upload request. The guid must be sent back when the upload is
    /// completed.
    /// </summary>
    public class SinglepartUploadFile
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
        /// Gets or sets acquired upload url for the file to be uploaded.
        /// </summary>
        public string UploadUrl { get; set; }
    }
}
