namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// A user's or group's setting for one right, as the server's REST API gives it.
    /// </summary>
    public enum RESTPermissionSetting
    {
        Unspecified,
        Allow,
        Deny,
        Inherited
    }
}
