namespace Mirilix.Core.Registration
{
    /// <summary>
    /// Whether a product code holds a licence: RegisteredRev when it is registered and
    /// authorized for this revision.
    /// </summary>
    public enum EnumLicenseStatus
    {
        Unregistered,
        RegisteredRev
    }
}
