namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// What a user or group may do in a project folder; Inherit takes the parent folder's level.
    /// </summary>
    public enum RESTProjectFolderPermissionLevel
    {
        Inherit,
        None,
        Read,
        ReadWrite,
        ReadWriteDelete
    }
}
