namespace Mirilix.Apple.PDF
{
    /// <summary>
    /// How a sync connection resolves a conflict: None asks the user; the others resolve it
    /// without asking.
    /// </summary>
    public enum SyncConflictPolicyType
    {
        None,
        KeepBoth,
        AlwaysUpload,
        AlwaysDownload,
        Local,
        Server
    }
}
