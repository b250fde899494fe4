using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.Client;
using Mirilix.Common.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;
using Newtonsoft.Json.Linq;
using Mirilix.Acme.RevuClient.Models;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// The parts an OpenID Connect sign-in shares: the provider settings, the token got last, the
    /// PKCE code challenge, and the token endpoint's authorization-code and refresh grants.
    /// </summary>
    public abstract class AAuthenticator : IExpiringAuthenticator
    {
        /// <summary>
        /// The client's registration with the provider.
        /// </summary>
        public class Settings
        {
            public string ClientId { get; set; }

            public string Secret { get; set; }
        }

        /// <summary>
        /// The token endpoint's answer; ExpiresIn is kept as the text the provider sent.
        /// </summary>
        public class TokenEndpointResult
        {
            public string AccessToken { get; set; }

            public string IdToken { get; set; }

            public string RefreshToken { get; set; }

            public string ExpiresIn { get; set; }
        }

        /// <summary>
        /// The lifetime given to a token whose reply and JWT both lack an expiry.
        /// </summary>
        protected const int DefaultExpirationInSeconds = 3600;

        protected readonly string _userAgent;
        private readonly HttpMessageHandler m_oTokenHandler;

        /// <summary>
        /// pTokenHandler: the handler token requests go through (null: the default one).
        /// </summary>
        protected AAuthenticator(IStudioLogger pLogger, IAuthenticationDialogService pDialogService, HttpMessageHandler pTokenHandler,
            IConfigurationProvider pConfigurationProvider, Func<string> pGetBrowserDialogTitle, string pResponseType, string pScopes,
            string pResource, string pResponseUrl, string pUserNameField, string pUserAgent, Settings pSetting)
        {
            Logger = pLogger;
            DialogService = pDialogService;
            m_oTokenHandler = pTokenHandler;
            ConfigurationProvider = pConfigurationProvider;
            GetBrowserDialogTitle = pGetBrowserDialogTitle;
            ResponseTypes = pResponseType;
            Scope = pScopes;
            Resource = pResource;
            ResponseUrl = pResponseUrl;
            UserNameField = pUserNameField;
            _userAgent = pUserAgent;
            Setting = pSetting;
        }

        protected IStudioLogger Logger { get; }

        protected IAuthenticationDialogService DialogService { get; }

        protected IConfigurationProvider ConfigurationProvider { get; }

        protected Func<string> GetBrowserDialogTitle { get; }

        protected string ResponseTypes { get; }

        protected string Scope { get; }

        protected string Resource { get; }

        protected string ResponseUrl { get; }

        protected string UserNameField { get; }

        protected Settings Setting { get; }

        public OpenIdConnectConfiguration Config { get; protected set; }

        /// <summary>
        /// The token got last, reused until it expires; null before sign-in and after logout.
        /// </summary>
        public UserTokenResult TokenResult { get; protected set; }

        protected string RefreshToken { get; set; }

        /// <summary>
        /// Gets a fresh token from a refresh token; null until a sign-in made one.
        /// </summary>
        protected Func<string, Task<UserTokenResult>> RefreshTokenProc { get; set; }

        public abstract Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt);

        public abstract Task Logout(bool clearCookies);

        /// <summary>
        /// The token valid now, refreshed or signed in again (without prompting) when needed.
        /// </summary>
        public async Task<string> GetUserToken(IHostnameProvider hostnameProvider)
        {
            return (await GetUserTokenAndEmail(hostnameProvider, true))?.Token;
        }

        /// <summary>
        /// The PKCE S256 challenge: the base64url SHA-256 of the verifier's ASCII text.
        /// </summary>
        protected static string ToCodeChallenge(string pVerifier)
        {
            using (var sha = SHA256.Create())
            {
                return Base64Url.Encode(sha.ComputeHash(Encoding.ASCII.GetBytes(pVerifier)));
            }
        }

        private HttpClient CreateClient()
        {
            var client = m_oTokenHandler == null ? new HttpClient() : new HttpClient(m_oTokenHandler, false);
            if (!string.IsNullOrWhiteSpace(_userAgent))
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", _userAgent);
            }
            return client;
        }

        /// <summary>
        /// Trades an authorization code (with its PKCE verifier) for tokens. A network failure
        /// throws it; an error reply throws InvalidOperationException with the provider's error.
        /// </summary>
        protected async Task<TokenEndpointResult> GetTokenAsync(string pTokenEndpoint, string pCode, string pClientId, string pRedirectUri,
            string pVerifier, string pSecret)
        {
            using (var client = CreateClient())
            {
                var response = await client.RequestAuthorizationCodeTokenAsync(new AuthorizationCodeTokenRequest
                {
                    Address = pTokenEndpoint,
                    ClientId = pClientId,
                    ClientSecret = pSecret,
                    Code = pCode,
                    RedirectUri = pRedirectUri,
                    CodeVerifier = pVerifier
                });
                return ReadTokenResponse(response);
            }
        }

        private static TokenEndpointResult ReadTokenResponse(TokenResponse pResponse)
        {
            if (pResponse.IsError)
            {
                if (pResponse.Exception != null)
                {
                    throw pResponse.Exception;
                }
                throw new InvalidOperationException("Token endpoint: " + pResponse.Error);
            }

            return new TokenEndpointResult
            {
                AccessToken = pResponse.AccessToken,
                IdToken = pResponse.IdentityToken,
                RefreshToken = pResponse.RefreshToken,
                ExpiresIn = JObject.Parse(pResponse.Raw)["expires_in"]?.ToString()
            };
        }

        /// <summary>
        /// Makes the refresh procedure: a refresh_token grant, the user and subject read from the
        /// new ID token, or from the user-info endpoint when the reply has none.
        /// </summary>
        protected Func<string, Task<UserTokenResult>> RefreshTokenFactoryMethod(string pTokenEndpoint, string pCode, string pClientId,
            string pRedirectUri, string pVerifier, string pSecret, string pUserInfoEndpoint)
        {
            return async pRefreshToken =>
            {
                using (var client = CreateClient())
                {
                    var result = ReadTokenResponse(await client.RequestRefreshTokenAsync(new RefreshTokenRequest
                    {
                        Address = pTokenEndpoint,
                        ClientId = pClientId,
                        ClientSecret = pSecret,
                        RefreshToken = pRefreshToken
                    }));
                    if (!string.IsNullOrEmpty(result.RefreshToken))
                    {
                        RefreshToken = result.RefreshToken;
                    }

                    var token = result.IdToken;
                    string user;
                    string subject;
                    if (token != null)
                    {
                        user = AuthenticatorHelper.ExtractUserNameFromJwtToken(token, UserNameField);
                        subject = AuthenticatorHelper.ExtractSubjectFromJwtToken(token);
                    }
                    else
                    {
                        token = result.AccessToken;
                        var info = await client.GetUserInfoAsync(new UserInfoRequest { Address = pUserInfoEndpoint, Token = token });
                        if (info.IsError)
                        {
                            throw info.Exception ?? new InvalidOperationException("User info endpoint: " + info.Error);
                        }
                        user = info.TryGet(UserNameField);
                        subject = info.TryGet("sub");
                    }

                    return new UserTokenResult(token, user, subject, ExpiresOn(result, token), pCode);
                }
            };
        }

        /// <summary>
        /// ExpiresIn seconds from now; without it the JWT's expiry, then DefaultExpirationInSeconds.
        /// </summary>
        private static DateTimeOffset ExpiresOn(TokenEndpointResult pResult, string pToken)
        {
            long seconds;
            if (!string.IsNullOrEmpty(pResult.ExpiresIn) && long.TryParse(pResult.ExpiresIn, out seconds))
            {
                return DateTimeOffset.Now.AddSeconds(seconds);
            }

            return AuthenticatorHelper.ExtractExpiresOnFromJwtToken(pToken) ?? DateTimeOffset.Now.AddSeconds(DefaultExpirationInSeconds);
        }
    }
}
