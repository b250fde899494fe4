/*
 * Implements the ShareFile OAuth 2 authorization-code flow. The authenticator builds the authorize
 * URL and posts the returned code with the client credentials to the token endpoint. It then turns
 * the JSON reply into a ShareFileOAuthToken, which also carries the account subdomain and control
 * plane; these later build the API base URL and the refresh URL. ToString and ParseToken form a
 * pair that store and restore a token as a query-style string.
 */
using System;
using Newtonsoft.Json;
using TelbeNix.OAuth;
using Mirilix.PDF.Util;
using Foundation;

namespace TelbeNix
{
    /// <summary>
    /// Shape of the token endpoint's JSON reply. "appcp" and "subdomain" sit alongside the usual
    /// OAuth fields.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class ShareFileOAuth2TokenResponse
    {
        public ShareFileOAuth2TokenResponse()
        {
        }
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
        [JsonProperty("appcp")]
        public string AccountControlPlane { get; set; }
        [JsonProperty("subdomain")]
        public string Subdomain { get; set; }
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }

    public class ShareFileOAuthToken : OAuthToken
    {
        public ShareFileOAuthToken()
        {

        }

        /// <summary>
        /// Subdomain selects the account's API host, and both values are needed to build the
        /// refresh URL.
        /// </summary>
        public string Subdomain { get; set; }
        public string AccountControlPlane { get; set; }

        public override string ToString()
        {
			// The key names must match those ParseToken reads back, and the refresh token is
			// stored under oauth_token_secret.
			return string.Format("oauth_token_secret={0}&oauth_token={1}&expire_time={2}&appcp={3}&subdomain={4}", TokenSecret, Token, ExpireTime, AccountControlPlane, Subdomain);
        }
    }

    public class ShareFileOAuthAuthenticator : AOAuthAuthenticator
    {
		public ShareFileOAuthAuthenticator(IOAuthConsumer pConsumer) : base (pConsumer)
        {
        }

        public override String RequestAuthorizeCode()
        {
            QueryBuilder builder = new QueryBuilder(Consumer.RequestCodeUrl);
            builder.AddParameter("response_type", "code");
            builder.AddParameter("client_id", Consumer.ConsumerKey);
            builder.AddParameter("redirect_uri", WebUtilities.AUTHENTICATED_URL);

            return builder.ToString();
        }

        protected override ConnectionData GetAuthenticateConnectionData()
        {
            var conn_data = base.GetAuthenticateConnectionData();
            // The authorization code obtained from the redirect is sent with the client ID and
            // secret in a form-style body.
            conn_data.Body = "grant_type=authorization_code&code=" + Consumer.Code + "&client_id=" + Consumer.ConsumerKey + "&client_secret=" + Consumer.ConsumerSecret;

            return conn_data;
        }

        public override String RequestAuthorizeToken()
        {
            return Consumer.RequestTokenUrl;
        }

        public override String RequestRefreshToken(OAuthToken pToken)
        {
            var sharefile_token = pToken as ShareFileOAuthToken;
            // Refresh targets the account-specific host built from subdomain and control plane
            // rather than the fixed token URL. pToken must be a ShareFileOAuthToken.
            return string.Format("https://{0}.{1}/oauth/token", sharefile_token.Subdomain, sharefile_token.AccountControlPlane);
        }
			
        public override OAuthToken ParseAuthorizationResponse(String pResponse)
        {
            var paramsDict = JsonConvert.DeserializeObject<ShareFileOAuth2TokenResponse>(pResponse);

            // A reply that deserializes to null, or that lacks access_token, yields null.
            if (paramsDict != null && paramsDict.AccessToken != null)
            {
                // With ExpiresIn 3600, ExpireTime lands 3540 seconds from now, so the token counts
                // as expired a minute before the server says.
                var token = new ShareFileOAuthToken
                {
                    Token = paramsDict.AccessToken,
					TokenSecret = paramsDict.RefreshToken,
                    ExpireTime = DateTime.Now.AddSeconds(paramsDict.ExpiresIn - 60),
                    AccountControlPlane = paramsDict.AccountControlPlane,
                    Subdomain = paramsDict.Subdomain
                };

                // Replaces the consumer with one holding the new token, so AccessToken now returns
                // it. The new consumer's Code is unset.
                Consumer = new ShareFileOAuthConsumer(token);

                return token;
            }
            return null;
        }

        public override OAuthToken ParseToken(String pToken)
        {
            var dict = GetTokenParts(pToken);

            // Expects the keys that ShareFileOAuthToken.ToString writes.
            return new ShareFileOAuthToken
            {
                Token = dict["oauth_token"],
                TokenSecret = dict["oauth_token_secret"],
                ExpireTime = ParseExpireTime(dict),
                AccountControlPlane = dict["appcp"],
                Subdomain = dict["subdomain"],
            };
        }
			
    }

    /// <summary>
    /// Supplies a fixed client identity and the authorize and token endpoints; Host and
    /// AuthorizeHost are empty. The access token can be set only through the constructor, and Code
    /// supplies the authorization code for the token request body.
    /// </summary>
    public class ShareFileOAuthConsumer : IOAuthConsumer
    {
        OAuthToken m_oAccessToken;

		public ShareFileOAuthConsumer()
        {
        }

        public ShareFileOAuthConsumer(OAuthToken pToken)
        {
            m_oAccessToken = pToken;
        }

        public string Host
        {
            get { return String.Empty; }
        }

        public string AuthorizeHost
        {
            get { return String.Empty; }
        }

        public String ConsumerKey
        {
            get { return "YOUR_SHAREFILE_CLIENT_ID";}
        }

        public String ConsumerSecret
        {
            get { return "YOUR_SHAREFILE_CLIENT_SECRET";}
        }

        public String RequestCodeUrl
        {
            get {return "https://secure.sharefile.com/oauth/authorize";}
        }

        public String RequestTokenUrl
        {
            get { return "https://secure.sharefile.com/oauth/token"; }
        }

        public OAuthToken AccessToken
        {
            get { return m_oAccessToken; }
        }

        public String Code { get; set; }
    }
}
