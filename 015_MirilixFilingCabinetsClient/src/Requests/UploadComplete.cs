using System.Collections.Generic;

namespace Mirilix.FilingCabinets.Client.Requests
{
    /// <summary>
    /// Body of request to posr to Upload completion.
    /// </summary>
    public class UploadComplete
    {
        /// <summary>
        /// Names of the files that were uploaded in this batch.
        /// </summary>
        public List<string> UploadedFiles { get; set; }
        /// <summary>
        /// Names of the files that were deleted in this batch.
        /// </summary>
        public List<string> DeletedFiles { get; set; }
        public string BatchId { get; set; }
    }

    /// <summary>CompleteMultipartUpload
    /// Body of request to post to completing multipart upload.
    /// </summary>
    public class CompleteMultipartUpload
    {
        /// <summary>Sent only when set (the files/completempu call sends it empty).</summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Bucket { get; set; }
        /// <summary>
        /// Ties the completion to the file, the multipart upload id and the upload guid handed out
        /// when the upload URLs were acquired.
        /// </summary>
        public string FileGuid { get; set; }
        public string UploadId { get; set; }
        public string UploadGuid { get; set; }
        /// <summary>
        /// One entry per uploaded part, pairing the part number with the ETag returned for that
        /// part.
        /// </summary>
        public List<PartETag> PartsEtagList { get; set; }
    }

    /// <summary>
    /// Describes a file for which an upload URL is requested; the batch id and the user identifier
    /// group files on the client side.
    /// </summary>
    public class UploadUrlRequestFile
    {
        /// <summary>
        /// Gets or sets the name of the file. (ex: "Doc1.pdf")
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the client side generated unique identifier for the batch.
        /// </summary>        
        public string BatchId { get; set; }

        /// <summary>
        /// Gets or sets an client side identifier of the user the batch belongs to.
        /// </summary>
        public string UploadUserIdentifier { get; set; }
    }

    /// <summary>
    /// Multipart variant; PartsCount tells the service how many part URLs to issue.
    /// </summary>
    public class UploadUrlRequestMultipartFile : UploadUrlRequestFile
    {
        /// <summary>
        /// Gets or sets the parts count.
        /// </summary>
        public int PartsCount { get; set; }
    }

    /// <summary>
    /// Property names are lower case, so Json.NET serializes them as "partNumber" and "eTag";
    /// renaming them changes the wire format.
    /// </summary>
    public class PartETag
    {
        /// <summary>
        /// Has no parameterless constructor, so Json.NET fills the values through this constructor
        /// by matching the parameter names.
        /// </summary>
        public PartETag(int partNumber, string eTag)
        {
            this.partNumber = partNumber;
            this.eTag = eTag;
        }
        public int partNumber { get; set; }
        public string eTag { get; set; }
    }

    public class ThumbnailDimension
    {
        /// <summary> Constructor to use when constructing from a client.  </summary>
        public ThumbnailDimension(int width, int height, string unit)
        {
            Width = width;
            Height = height;
            Unit = unit;
        }

        /// <summary>
        /// Gets or sets with width.
        /// This is the max width of the thumbnail
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets height.
        /// This is the max height of the thumbnail
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the unit of dimension for this thumbnail
        /// </summary>
        public string Unit { get; set; }
    }

    /// <summary>
    /// Body of filter values for updating or getting sheet versions
    /// </summary>
    public class SheetVersionUpdateFilterValues
    {
        /// <summary> Gets or sets the reference to sheet version discipline object if updated. </summary>
        public UpdateSheetVersion.UpdateSheetVersionDiscipline Discipline { get; set; }
        /// <summary> Gets or sets the reference to sheet batchtag  object if updated. </summary>
        public string BatchTag { get; set; }
        /// <summary> Gets or sets the reference to sheet issued date if updated. </summary>
        public System.DateTimeOffset? Issued { get; set; }
    }

    /// <summary> Body of request to post to Export sheetversions as Pdf </summary>
    public class ExportSheetVersionsToPdf
    {
        /// <summary> Gets or sets the list of sheetversions to be exported to pdf </summary>
        public List<string> SheetVersionIds { get; set; }
        /// <summary>   Gets or sets the current time on the client  </summary>
        public System.DateTimeOffset CurrentTime { get; set; }
    }
}
