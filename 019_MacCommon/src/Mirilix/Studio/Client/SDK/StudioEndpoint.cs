namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A Studio server, by its host name.
    /// </summary>
    public class StudioEndpoint
    {
        public StudioEndpoint(string pServer)
        {
            Server = pServer;
        }

        public string Server { get; private set; }
    }
}
