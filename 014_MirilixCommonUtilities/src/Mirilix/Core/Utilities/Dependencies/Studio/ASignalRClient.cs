using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Dependencies.Studio
{
    /// <summary>
    /// The connection to a collaboration session's hub: connect, keep alive, send session commands
    /// and receive the server's.
    /// </summary>
    public abstract class ASignalRClient
    {
        public abstract event Action<Exception> Error;

        public abstract event Action ConnectionSlow;

        public abstract event Action Closed;

        public abstract event Action Reconnecting;

        public abstract event Action Reconnected;

        /// <summary>
        /// Raised when the connection is found to be lost (no echo of the connection test).
        /// </summary>
        public abstract event Action LostSessionConnection;

        public abstract bool Connected { get; }

        /// <summary>
        /// True once connected; false when the timeout (ms, the constructor's when null) passes first.
        /// </summary>
        public abstract Task<bool> ConnectAsync(int? pTimeoutOverride = null);

        /// <summary>
        /// Tests the connection when nothing has come from the server for a while.
        /// </summary>
        public abstract void CheckLastActivity();

        public abstract void CancelConnect();

        public abstract void Close(bool pWaitForExit);

        /// <summary>
        /// As RegisterCommand, with the command's name put into the data under "EventName".
        /// </summary>
        public abstract void RegisterCommandAddEventName(string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler);

        public abstract void RegisterCommand(string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler);

        public abstract void UnregisterCommand(string pResponseCommand);

        public abstract void Send(string pCommand, Dictionary<string, string> pData);

        public abstract Task<T> Invoke<T>(String method, params Object[] args);
    }
}
