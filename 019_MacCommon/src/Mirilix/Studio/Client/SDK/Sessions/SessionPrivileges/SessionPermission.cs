namespace Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges
{
    /// <summary>
    /// One right of a session as the server lists it.
    /// </summary>
    public class SessionPermission
    {
        public SessionPermission(SessionPermissionType pType)
        {
            Type = pType;
        }

        public SessionPermissionType Type { get; private set; }
    }
}
