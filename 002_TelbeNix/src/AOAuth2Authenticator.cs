/*
 * Builds the OAuth 2 sign-in address, then exchanges the returned code for tokens and reads the
 * token replies. RequestAuthorizeCode gives the page the user signs in on. The base Authenticate
 * then posts Consumer.Code to RequestAuthorizeToken, using the form body built here.
 * ParseAuthorizationResponse turns the JSON reply into an OAuthToken whose TokenSecret holds the
 * refresh token. ParseToken reads back the saved ToString form of that token.
 */
using System;
using Newtonsoft.Json;
using TelbeNix.OAuth;
using Mirilix.PDF.Util;
using Foundation;

namespace TelbeNix
{
    /// <summary>
    /// Shape of an OAuth 2 token endpoint's JSON reply (Box and Dropbox).
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class OAuth2TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
        /// <summary>
        /// 0 when the reply has none: the token does not expire.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// Runs the OAuth 2 authorization-code flow and parses its token replies (Box and Dropbox).
    /// </summary>
    public abstract class AOAuth2Authenticator : AOAuthAuthenticator
    {
        protected AOAuth2Authenticator(IOAuthConsumer pConsumer) : base(pConsumer)
        {
        }

        public override String RequestAuthorizeCode()
        {
            QueryBuilder builder = new QueryBuilder(Consumer.RequestCodeUrl);
            builder.AddParameter("response_type", "code");
            builder.AddParameter("client_id", Consumer.ConsumerKey);
            builder.AddParameter("redirect_uri", WebUtilities.AUTHENTICATED_URL);
            // GetOnce returns a new random value on each call, so every sign-in address differs.
            builder.AddParameter("state", GetOnce());

            return builder.ToString();
        }

        protected override ConnectionData GetAuthenticateConnectionData()
        {
            var conn_data = base.GetAuthenticateConnectionData();
            // Code stays null until the user has signed in; the ?? is needed because
            // Uri.EscapeDataString throws on null.
            conn_data.Body = "grant_type=authorization_code&code=" + Uri.EscapeDataString(Consumer.Code ?? string.Empty)
                + "&client_id=" + Uri.EscapeDataString(Consumer.ConsumerKey) + "&client_secret=" + Uri.EscapeDataString(Consumer.ConsumerSecret)
                + "&redirect_uri=" + Uri.EscapeDataString(WebUtilities.AUTHENTICATED_URL);

            return conn_data;
        }

        public override String RequestAuthorizeToken()
        {
            return Consumer.RequestTokenUrl;
        }

        /// <summary>
        /// Refresh goes to the same token address; the refresh token travels in the body that the
        /// base RefreshToken builds.
        /// </summary>
        public override String RequestRefreshToken(OAuthToken pToken)
        {
            return Consumer.RequestTokenUrl;
        }

        public override OAuthToken ParseAuthorizationResponse(String pResponse)
        {
            var reply = JsonConvert.DeserializeObject<OAuth2TokenResponse>(pResponse);

            // A JSON reply of "null", or one without access_token (such as an error reply), gives
            // null instead of a token.
            if (reply == null || reply.AccessToken == null)
            {
                return null;
            }
            // The expiry is set 60 seconds early: expires_in 3600 gives now plus 3540 s, and 30
            // gives a time already past. A value of 0 or less gives DateTime.MaxValue.
            return new OAuthToken
            {
                Token = reply.AccessToken,
                TokenSecret = reply.RefreshToken,
                ExpireTime = (reply.ExpiresIn > 0) ? DateTime.Now.AddSeconds(reply.ExpiresIn - 60) : DateTime.MaxValue
            };
        }

        public override OAuthToken ParseToken(String pToken)
        {
            var dict = GetTokenParts(pToken);

            // GetTokenParts returns an empty dictionary for a null or empty string, and then the
            // indexer throws KeyNotFoundException.
            return new OAuthToken
            {
                Token = dict["oauth_token"],
                TokenSecret = dict["oauth_token_secret"],
                ExpireTime = ParseExpireTime(dict)
            };
        }
    }

}
