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
        Owner,
        // The same rights under the names the document permissions view gives them.
        InviteOthers = AddUsers,
        ManageUserAccess = ManageUsers,
        SendPDFToSession = SendPdfs,
        RevokeCheckOut = RevokeUserSessions,
        CREATEANDMANAGEFILESHARINGLINKS = UnrestrictedFileLinks,
        ALLACCESS = Owner
    }
}
