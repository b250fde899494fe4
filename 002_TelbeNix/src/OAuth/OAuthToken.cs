using System;

namespace TelbeNix.OAuth
{
	/// <summary>
	/// An access token, its secret (the refresh token for OAuth 2 services) and when it expires.
	/// ToString gives the "key=value&amp;..." form the accounts save and ParseToken reads back.
	/// </summary>
	public class OAuthToken
	{
		public OAuthToken()
		{
		}

		public string Token { get; set; }

		public string TokenSecret { get; set; }

		public DateTime ExpireTime { get; set; }

		public override string ToString()
		{
			return string.Format("oauth_token_secret={0}&oauth_token={1}&expire_time={2}", TokenSecret, Token, ExpireTime);
		}
	}
}
