using System.Collections.Generic;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The known Studio server profiles and the one in use. An empty list handed to the
    /// ServerProvider as its allowed-server list turns Studio off.
    /// </summary>
    public class ServerList
    {
        public ServerList()
        {
            Servers = new List<ServerConfig>();
        }

        public List<ServerConfig> Servers { get; private set; }

        /// <summary>
        /// The profile in use; null while no server has been chosen.
        /// </summary>
        public ServerConfig Active { get; set; }
    }
}
