namespace Mirilix.FilingCabinets.Enums
{
    // The service sends these as numbers; the client only carries them, so no member names are
    // known from the code except the batch's COMPLETE.

    /// <summary>
    /// The status of a project, file or sheet version.
    /// </summary>
    public enum Status
    {
    }

    /// <summary>
    /// The status of a file upload.
    /// </summary>
    public enum UploadStatus
    {
    }

    /// <summary>
    /// The status of the automation process for a file.
    /// </summary>
    public enum AutomationStatus
    {
    }

    /// <summary>
    /// The status of an upload batch (GetCompletedBatchCount counts the COMPLETE ones).
    /// </summary>
    public enum BatchStatus
    {
        COMPLETE
    }

    /// <summary>
    /// The status carried by sheet version metadata.
    /// </summary>
    public enum SheetStatus
    {
    }
}
