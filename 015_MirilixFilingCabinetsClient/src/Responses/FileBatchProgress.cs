using System;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Model class that represents a batch progress.
    /// </summary>
    public class FileBatchProgress
    {
        /// <summary>
        /// Gets or sets the unique identifier of the batch.
        /// </summary>
        public string BatchId { get; set; }
        
        /// <summary>
        /// Gets or sets the count of files completed.
        /// </summary>
        public int CompletedCount { get; set; }

        /// <summary>
        /// Gets or sets the total count of files.
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// Gets or sets the date and time the file was created.
        /// </summary>
        public DateTimeOffset Created { get; set; }

        /// <summary>
        /// Gets or sets the email address of the user.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the batch tag for sheetversions.
        /// </summary>
        public string BatchTag { get; set; }

        // <summary>
        /// Gets or sets the status of the batch.
        /// </summary>        
        public Enums.BatchStatus BatchStatus { get; set; }

        /// <summary>
        /// Gets or sets the time of the batch started or when 0 % complete 
        /// </summary>
        public DateTimeOffset AutomationStatusTime { get; set; }
    }

    /// <summary>
    /// Model class that represents a batch progress list.
    /// </summary>
    public class FileBatchProgressList {
        /// <summary>
        /// Gets or sets list of batchprogress. 
        /// </summary>
        public System.Collections.Generic.IEnumerable<FileBatchProgress> Items { get; set; }        
    }
}
