namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// Count of Batches in COMPLETE status.
    /// </summary>
    public class GetCompletedBatchCount
    {
        // <summary>
        /// Gets or sets the count of COMPLETE batches.
        /// </summary>
        public int CompletedBatchCount { get; set; }
    }
}
