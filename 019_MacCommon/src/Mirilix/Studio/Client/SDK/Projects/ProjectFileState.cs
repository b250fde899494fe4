namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// Whether a project file can be checked out: free, checked out by another user or by the
    /// signed-in user, or in use in a session.
    /// </summary>
    public enum ProjectFileState
    {
        Available,
        CheckedOut,
        CheckedOutBySelf,
        InSession
    }
}
