namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Gives the folder under which the client keeps its local cache (the session cache, the
    /// project cache, or their shared root).
    /// </summary>
    public interface ICacheRootPathProvider
    {
        string GetBasePath();
    }
}
