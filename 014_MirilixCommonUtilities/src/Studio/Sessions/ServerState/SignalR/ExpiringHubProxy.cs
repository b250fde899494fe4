/*
 * Decorates a SignalR hub proxy so that, before every server invocation, the connection's
 * Authorization header is rewritten with a fresh bearer token from IExpiringAuthenticator.
 * Subscribe, the state indexer and JsonSerializer pass straight to the inner proxy and leave the
 * header alone. The header lives on the shared HubConnection, so the refreshed value also applies
 * to later requests on that connection, not only to the current call.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Common.Utilities.Studio.Sessions.ServerState.SignalR
{
    internal class ExpiringHubProxy : IHubProxy
    {
        private readonly IExpiringAuthenticator _expiringAuthenticator;
        private readonly HubConnection _hubConnection;
        private readonly IHubProxy _hubProxy;
        private readonly IHostnameProvider _hostNameProvider;

        /// <summary>
        /// A blank or whitespace hubProxyName and a null hubConnection throw ArgumentNullException.
        /// expiringAuthenticator and hostNameProvider are not checked, and a null authenticator
        /// turns header refreshes off.
        /// </summary>
        public ExpiringHubProxy(IExpiringAuthenticator expiringAuthenticator, IHostnameProvider hostNameProvider,  HubConnection hubConnection, string hubProxyName)
        {
            if (string.IsNullOrWhiteSpace(hubProxyName))
            {
                throw new ArgumentNullException("hubProxyName");
            }

            if (hubConnection == null)
            {
                throw new ArgumentNullException("hubConnection");
            }

            _expiringAuthenticator = expiringAuthenticator;
            _hubConnection = hubConnection;
            _hubProxy = _hubConnection.CreateHubProxy(hubProxyName);
            _hostNameProvider = hostNameProvider;
            if (_hubProxy == null)
            {
                throw new Exception("Unable to create a Hub Proxy");
            }
        }

        /// <summary>
        /// The token is fetched before the call starts, so if GetUserToken throws, the server
        /// method is never invoked.
        /// </summary>
        public async Task Invoke(String method, params Object[] args)
        {
            await UpdateConnectionHeader();
            await _hubProxy.Invoke(method, args);
        }

        /// <summary>
        /// Fetches a token on every invoke and overwrites any earlier Authorization value,
        /// including the fixed string SignalRClient adds; for example, token abc becomes the header
        /// "bearer abc".
        /// </summary>
        private async Task UpdateConnectionHeader()
        {
            if (_expiringAuthenticator != null)
            {
                //force a check to make sure we have a valid token
                var signature = await _expiringAuthenticator.GetUserToken(_hostNameProvider);
                _hubConnection.Headers["Authorization"] = string.Format("bearer {0}", signature);
            }
        }

        public async Task<T> Invoke<T>(String method, params Object[] args)
        {
            await UpdateConnectionHeader();
            return await _hubProxy.Invoke<T>(method, args);
        }

        public async Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            await UpdateConnectionHeader();
            await _hubProxy.Invoke(method, onProgress, args);
        }

        public async Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress, params object[] args)
        {
            await UpdateConnectionHeader();
            return await _hubProxy.Invoke<TResult, TProgress>(method, onProgress, args);
        }

        /// <summary>
        /// No token refresh here, since subscribing only registers a local handler.
        /// </summary>
        public Subscription Subscribe(String eventName)
        {
            return _hubProxy.Subscribe(eventName);
        }

        public JToken this[String name]
        {
            get { return _hubProxy[name]; }
            set { _hubProxy[name] = value; }
        }

        public JsonSerializer JsonSerializer
        {
            get { return _hubProxy.JsonSerializer; }
        }
    }
}
