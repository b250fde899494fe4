using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Common.Utilities.Studio.Sessions.ServerState.SignalR;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.HttpServices;
using SelleTro.Collaboration;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The user's sessions: creating one (its host joins it at once) and joining one by its public
    /// id. A joined session keeps a connection of its own to the server's hub ("StudioServerHub"),
    /// over which the server's events reach it; its other requests are the HTTP service's.
    /// </summary>
    public partial class AuthenticatedConnection : IHostnameProvider, IStudioLogger
    {
        const int HubTimeout = 10000;

        /// <summary>
        /// Creates a session named pName on the server and joins it as its host.
        /// </summary>
        public async Task<StudioSession> CreateSession(string pName, bool pRestrictAttendees, DateTime? pEndDate)
        {
            var response = await Request<CreateSessionResponse>("CreateSession", new CreateSessionRequest
            {
                Name = pName,
                RestrictAttendees = pRestrictAttendees ? 1 : 0,
                UserToken = UserToken,
                SessionEndDate = pEndDate?.ToUniversalTime().Ticks
            });
            return await JoinSession(response.Session.PublicID);
        }

        /// <summary>
        /// Joins the session with the public id pSessionId; a session the server does not have is
        /// refused with a LegacyStudioException.
        /// </summary>
        public async Task<StudioSession> JoinSession(string pSessionId)
        {
            var hub = new SignalRClient(this, HubTimeout, "bearer " + UserToken, CancellationToken.None, this, null);
            try
            {
                if (!await hub.ConnectAsync())
                {
                    throw new LegacyStudioException(Properties.Resources.ErrStrTheRequestedOperationFailed);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new LegacyStudioException(ex.Message, ex);
            }
            var session = new StudioSession(this, hub);
            var login = await hub.Invoke<LoginToSessionResponse>("LoginToSession", pSessionId?.Trim() ?? string.Empty);
            if (login.errorCode != 0)
            {
                hub.Close(false);
                throw new LegacyStudioException(login.errorCode);
            }
            await session.Joined(login);
            return session;
        }

        /// <summary>
        /// The sessions the signed-in user hosts or has attended; a finished one is archived.
        /// </summary>
        public async Task<List<StudioSessionInfo>> GetSessions()
        {
            var list = await SendXml<GetUserSessionsResponse>("GetUserSessions", new GetUserSessionsRequest { UserToken = UserToken }, r => r.MirilixCollaborationResponseXml).ConfigureAwait(false);
            return list.Elements("Session").Select(s => new StudioSessionInfo(new StudioItemId((string)s.Attribute("ID")), (string)s.Attribute("Name")) { Archived = (bool)s.Attribute("Finished") }).ToList();
        }

        /// <summary>
        /// Sends one operation of the HTTP service as the signed-in user.
        /// </summary>
        internal Task<T> Request<T>(string pOperation, object pRequest) where T : StudioHttpResponse
        {
            return Send<T>(m_oSender, pOperation, pRequest);
        }

        /// <summary>
        /// Posts pContent to an upload operation, whose arguments go in its query string.
        /// </summary>
        internal async Task<T> Upload<T>(string pOperationAndQuery, byte[] pContent) where T : StudioHttpResponse
        {
            using (var client = new HttpClient { BaseAddress = Endpoint.ServiceAddress })
            using (var response = await client.PostAsync(pOperationAndQuery, new ByteArrayContent(pContent)))
            {
                var answer = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                if (!response.IsSuccessStatusCode || answer == null)
                {
                    throw new LegacyStudioException((int)response.StatusCode);
                }
                if (answer.ErrorCode != 0)
                {
                    throw new LegacyStudioException(answer.ErrorCode);
                }
                return answer;
            }
        }

        /// <summary>
        /// The content a download operation answers with.
        /// </summary>
        internal async Task<byte[]> Download(string pOperation, object pRequest)
        {
            using (var client = new HttpClient { BaseAddress = Endpoint.ServiceAddress })
            using (var response = await client.PostAsync(pOperation, new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(pRequest), System.Text.Encoding.UTF8, "application/json")))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new LegacyStudioException((int)response.StatusCode);
                }
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        /// <summary>
        /// The hub is at the HTTP service's address.
        /// </summary>
        string IHostnameProvider.SignalRHostname
        {
            get { return Endpoint.ServiceAddress.ToString(); }
        }

        void IStudioLogger.Debug(string pMessage)
        {
        }

        void IStudioLogger.Warn(string pMessage)
        {
            System.Diagnostics.Trace.WriteLine("Studio: " + pMessage);
        }

        void IStudioLogger.WarnException(string pMessage, Exception pException)
        {
            System.Diagnostics.Trace.WriteLine("Studio: " + pMessage + ": " + pException.Message);
        }

        void IStudioLogger.ErrorException(string pMessage, Exception pException)
        {
            System.Diagnostics.Trace.WriteLine("Studio: " + pMessage + ": " + pException.Message);
        }
    }
}
