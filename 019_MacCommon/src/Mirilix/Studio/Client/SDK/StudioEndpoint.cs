using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A Studio server, by its host name.
    /// </summary>
    public class StudioEndpoint
    {
        /// <summary>
        /// The setting that sends every Studio server's requests to one address instead (a local
        /// server, for instance), whatever host name the server is chosen by.
        /// </summary>
        public const string ServerSetting = "VALVIDOR_STUDIO_SERVER";

        public StudioEndpoint(string pServer)
        {
            Server = pServer;
        }

        public string Server { get; private set; }

        /// <summary>
        /// The address of the server's HTTP service: the setting when it is given, else the
        /// server's host over HTTPS.
        /// </summary>
        public Uri ServiceAddress
        {
            get
            {
                string address = Environment.GetEnvironmentVariable(ServerSetting);
                if (string.IsNullOrEmpty(address))
                {
                    address = "https://" + Server + "/";
                }
                return new Uri(address.EndsWith("/") ? address : address + "/");
            }
        }
    }
}
