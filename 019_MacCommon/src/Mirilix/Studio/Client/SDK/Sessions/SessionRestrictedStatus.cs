namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// Whether an attendee of a restricted session may join.
    /// </summary>
    public enum SessionRestrictedStatus
    {
        Pending,
        Allowed,
        Denied
    }
}
