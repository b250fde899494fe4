namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
    /// <summary>
    /// What to do with a change that could not be sent: try again, drop it, or keep it and work
    /// offline.
    /// </summary>
    public enum FailedUploadProcessEnum
    {
        Retry,
        Delete,
        WorkOffline
    }
}
