namespace Mirilix.Core.Registration
{
    /// <summary>
    /// The application a registration model checks licences for.
    /// </summary>
    public enum ApplicationContextType
    {
        Revu
    }
}
