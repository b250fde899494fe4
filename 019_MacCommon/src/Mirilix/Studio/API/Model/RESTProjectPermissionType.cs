namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// The project-wide rights a user or group can be given.
    /// </summary>
    public enum RESTProjectPermissionType
    {
        AddUsers,
        ManageUsers,
        ManagePermissions,
        SendPdfs,
        RevokeUserSessions,
        UnrestrictedFileLinks,
        Owner
    }
}
