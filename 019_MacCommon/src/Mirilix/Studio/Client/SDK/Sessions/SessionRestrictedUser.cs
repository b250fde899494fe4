namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// An attendee of a restricted session and whether the host let them in.
    /// </summary>
    public struct SessionRestrictedUser
    {
        public SessionRestrictedUser(string pName, string pEmail, SessionRestrictedStatus pRestrictedStatus)
        {
            Name = pName;
            Email = pEmail;
            RestrictedStatus = pRestrictedStatus;
        }

        public string Name { get; private set; }

        public string Email { get; private set; }

        public SessionRestrictedStatus RestrictedStatus { get; private set; }
    }
}
