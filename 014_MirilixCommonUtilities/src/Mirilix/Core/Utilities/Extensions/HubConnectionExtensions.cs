using Microsoft.AspNet.SignalR.Client;

namespace Mirilix.Core.Utilities.Extensions
{
    public static class HubConnectionExtensions
    {
        /// <summary>
        /// Drops the connection at once (SignalR 2.4.2 declares Disconnect only as IConnection's).
        /// </summary>
        public static void Disconnect(this HubConnection pConnection)
        {
            ((IConnection)pConnection).Disconnect();
        }
    }
}
