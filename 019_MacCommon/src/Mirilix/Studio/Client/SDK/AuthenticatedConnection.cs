using System;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Api.Client;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.HttpServices;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// A signed-in connection to a Studio server: the user token the server gave for the user's
    /// e-mail and password (or OpenID sign-in), which every request of the user's carries. The requests are the
    /// operations of the server's HTTP service (IHttpService), each posted to the service's
    /// address under its name. A request the server refuses throws a LegacyStudioException with
    /// the server's error code. LostProjectsConnection is raised when the server's projects
    /// connection drops, which ends the operations running over it.
    /// </summary>
    public partial class AuthenticatedConnection
    {
        private readonly HttpRequestSender m_oSender;

        private AuthenticatedConnection(StudioEndpoint pEndpoint, string pUserToken)
        {
            Endpoint = pEndpoint;
            UserToken = pUserToken;
            m_oSender = Sender(pEndpoint);
        }

        /// <summary>
        /// The server the connection was signed in to.
        /// </summary>
        public StudioEndpoint Endpoint { get; private set; }

        /// <summary>
        /// The server's token for the signed-in user; null once signed out.
        /// </summary>
        public string UserToken { get; private set; }

        /// <summary>
        /// Signs the user in to the server with e-mail and password.
        /// </summary>
        public static async Task<AuthenticatedConnection> SignIn(StudioEndpoint pEndpoint, string pEmail, string pPassword)
        {
            var sender = Sender(pEndpoint);
            var response = await Send<GetUserTokenResponse>(sender, "GetUserToken", new GetUserTokenRequest { UserEmail = pEmail, UserPassword = pPassword });
            return new AuthenticatedConnection(pEndpoint, response.UserToken);
        }

        /// <summary>
        /// Signs the user in to the server with the ID token its OpenID provider gave. The
        /// contract has no operation that trades an OpenID token for a user token, so the request
        /// is posted under its own name.
        /// </summary>
        public static async Task<AuthenticatedConnection> SignInWithOpenID(StudioEndpoint pEndpoint, string pIDToken)
        {
            var response = await Send<GetUserTokenResponse>(Sender(pEndpoint), "GetUserTokenForOpenID", new { IDToken = pIDToken });
            return new AuthenticatedConnection(pEndpoint, response.UserToken);
        }

        /// <summary>
        /// Creates an account on the server; the user signs in with it afterwards.
        /// </summary>
        public static Task CreateAccount(StudioEndpoint pEndpoint, CreateAccountRequest pRequest)
        {
            return Send<CreateAccountResponse>(Sender(pEndpoint), "CreateAccount", pRequest);
        }

        /// <summary>
        /// Asks the server to send the account's owner a way to set a new password.
        /// </summary>
        public static Task RequestLostPassword(StudioEndpoint pEndpoint, string pEmail)
        {
            return Send<LostPasswordResponse>(Sender(pEndpoint), "LostPassword", new LostPasswordRequest { UserEmail = pEmail });
        }

        /// <summary>
        /// The signed-in account's details: its e-mail address and the name it goes by.
        /// </summary>
        public Task<GetIdentityResponse> GetIdentity()
        {
            return Send<GetIdentityResponse>(m_oSender, "GetIdentity", new GetIdentityRequest { UserToken = UserToken });
        }

        /// <summary>
        /// Signs out: the token is forgotten, so no further request is made as the user.
        /// </summary>
        public void SignOut()
        {
            UserToken = null;
        }

        public event EventHandler LostProjectsConnection;

        public void ReportLostProjectsConnection()
        {
            LostProjectsConnection?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The sender of requests to the server's HTTP service; a server name that makes no
        /// address is refused as the server's answers are.
        /// </summary>
        private static HttpRequestSender Sender(StudioEndpoint pEndpoint)
        {
            try
            {
                return new HttpRequestSender(pEndpoint.ServiceAddress, null);
            }
            catch (UriFormatException ex)
            {
                throw new LegacyStudioException(ex.Message, ex);
            }
        }

        private static async Task<T> Send<T>(HttpRequestSender pSender, string pOperation, object pRequest) where T : StudioHttpResponse
        {
            ApiResponse<T> response;
            try
            {
                response = await pSender.SendAsync<T>(null, "POST", pOperation, pRequest).ConfigureAwait(false);
            }
            catch (HttpRequestException ex)
            {
                throw new LegacyStudioException(ex.Message, ex);
            }
            if (!response.IsSuccessful || response.Content == null)
            {
                throw new LegacyStudioException((int)response.StatusCode);
            }
            if (response.Content.ErrorCode != 0)
            {
                throw new LegacyStudioException(response.Content.ErrorCode);
            }
            return response.Content;
        }
    }
}
