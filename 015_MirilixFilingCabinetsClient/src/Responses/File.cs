using System;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a File.
    /// </summary>
    public class File
    {
        /// <summary>
        /// Gets or sets the unique identifier of the file.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the location of file.
        /// This Url is used to upload the actual file.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets  owner of the file.
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the user who modified the file.
        /// </summary>
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Gets or sets the date and time the file was created.
        /// </summary>
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Gets or sets the date and time the file was last modified.
        /// </summary>
        public DateTimeOffset? Modified { get; set; }

        /// <summary>
        /// Gets or sets the status of file.
        /// </summary>
        public Enums.Status Status { get; set; }

        /// <summary>
        /// Gets or sets the status of the file upload.
        /// </summary>
        public Enums.UploadStatus UploadStatus { get; set; }

        /// <summary>
        /// Gets or sets the status of the automation process for the file.
        /// </summary>
        public Enums.AutomationStatus ProcessingStatus { get; set; }

        /// <summary>
        /// Gets or sets the owner of file.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets client generated unique identifier used to group this file with other files, generally this is derived from the client OS's session identifier
        /// </summary>
        public Guid? BatchId { get; set; }

        /// <summary>
        /// Gets or sets the start time for file upload <see cref="BatchId"/>
        /// </summary>
        public DateTimeOffset StartUploadTime { get; set; }

        /// <summary>
        /// Gets or sets the time that the file finished uploading (and this is conceptually when the file should be considered ready for automation processing).
        /// </summary>
        public DateTimeOffset FinishUploadTime { get; set; }
    }
}
