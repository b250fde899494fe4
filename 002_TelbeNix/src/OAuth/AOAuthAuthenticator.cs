using System;
using System.Collections.Generic;
using System.Globalization;

namespace TelbeNix.OAuth
{
	/// <summary>
	/// Authorization-code sign in shared by the services: the code the user's sign in gave
	/// (Consumer.Code) is posted to the token address, and the reply goes to the caller's handler
	/// for ParseAuthorizationResponse. Each service gives its addresses and reads its own replies.
	/// </summary>
	public abstract class AOAuthAuthenticator : IOAuthAuthenticator
	{
		protected AOAuthAuthenticator(IOAuthConsumer pConsumer)
		{
			Consumer = pConsumer;
		}

		public IOAuthConsumer Consumer { get; protected set; }

		public abstract string RequestAuthorizeCode();

		public abstract string RequestAuthorizeToken();

		public abstract string RequestRefreshToken(OAuthToken pToken);

		public abstract OAuthToken ParseAuthorizationResponse(string pResponse);

		public abstract OAuthToken ParseToken(string pPref);

		/// <summary>
		/// A fresh random value for the "state" of a sign-in request.
		/// </summary>
		public virtual string GetOnce()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// A form post that carries no Authorization header; subclasses set the body.
		/// </summary>
		protected virtual ConnectionData GetAuthenticateConnectionData()
		{
			ConnectionData conn_data = new ConnectionData
			{
				ShouldAuthenticate = false
			};
			conn_data.Headers["Content-Type"] = "application/x-www-form-urlencoded";
			return conn_data;
		}

		public virtual void Authenticate(Action<IConnection, ConnectionResponse> pResponseHandler,
			Action<IConnection, int, string> pErrorHandler, string pMethod)
		{
			IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.Execute(RequestAuthorizeToken(), pResponseHandler, pErrorHandler, GetAuthenticateConnectionData(), pMethod);
		}

		/// <summary>
		/// Posts the token's refresh token (its secret) to the service's refresh address; only a
		/// successful reply reaches pResponseHandler.
		/// </summary>
		public virtual void RefreshToken(Action<IConnection, ConnectionResponse> pResponseHandler, OAuthToken pToken)
		{
			ConnectionData conn_data = GetAuthenticateConnectionData();
			conn_data.Body = "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(pToken.TokenSecret ?? string.Empty)
				+ "&client_id=" + Uri.EscapeDataString(Consumer.ConsumerKey) + "&client_secret=" + Uri.EscapeDataString(Consumer.ConsumerSecret);

			IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.Execute(RequestRefreshToken(pToken), pResponseHandler, (conn, code, error) => { }, conn_data, WebHttpMethod.Post);
		}

		/// <summary>
		/// Splits "k1=v1&amp;k2=v2" into its keys and values; a part without "=" is skipped.
		/// </summary>
		protected static Dictionary<string, string> GetTokenParts(string pToken)
		{
			Dictionary<string, string> parts = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(pToken))
			{
				return parts;
			}
			foreach (string part in pToken.Split('&'))
			{
				int index = part.IndexOf('=');
				if (index > 0)
				{
					parts[part.Substring(0, index)] = part.Substring(index + 1);
				}
			}
			return parts;
		}

		/// <summary>
		/// Reads "expire_time" as written by OAuthToken.ToString; a missing or unreadable value
		/// gives DateTime.MinValue, so the token counts as expired.
		/// </summary>
		protected static DateTime ParseExpireTime(Dictionary<string, string> pParts)
		{
			string value;
			DateTime expire;
			if (pParts.TryGetValue("expire_time", out value) && DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out expire))
			{
				return expire;
			}
			return DateTime.MinValue;
		}
	}
}
