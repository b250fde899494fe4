// Stand-in for the OpenID Connect sign-in provider that 014's GoogleOpenIdAuthenticator signs in with.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;

namespace ClientServers
{
	/// <summary>
	/// A plain sign-in service for one user, given when it starts: the discovery document, an
	/// authorize page whose title carries the code ("Success state=…&amp;code=…", read as a query string), a token endpoint
	/// (authorization-code grant with PKCE, each code answered once, as OAuth 2.0 asks; refresh grant), user info and
	/// a logout page. Tokens are JWTs signed with a key made at start.
	/// </summary>
	public sealed class OpenIdProvider : LocalServer
	{
		sealed class Grant
		{
			public string ClientId;
			public string Nonce;
			public string Challenge;
			public int Uses;
		}

		readonly string email;
		readonly int lifetimeSeconds;
		readonly byte[] key = RandomNumberGenerator.GetBytes(32);
		readonly Dictionary<string, Grant> codes = new Dictionary<string, Grant>();
		readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();
		readonly HashSet<string> accessTokens = new HashSet<string>();

		/// <summary>lifetimeSeconds: the expires_in of every token given.</summary>
		public OpenIdProvider(int port, string email, int lifetimeSeconds = 3600) : base(port)
		{
			this.email = email;
			this.lifetimeSeconds = lifetimeSeconds;
		}

		public string DiscoveryAddress => Root + "/.well-known/openid-configuration";

		/// <summary>How many refresh grants were answered.</summary>
		public int Refreshes { get; private set; }

		string Subject => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(email))).Substring(0, 20).ToLowerInvariant();

		protected override void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			switch (request.HttpMethod + " " + request.Url.AbsolutePath)
			{
				case "GET /.well-known/openid-configuration":
					// Google's discovery document also lists jwks_uri and the values it supports;
					// this one has only these five entries.
					Reply(context, 200, "application/json", JsonSerializer.Serialize(new Dictionary<string, string>
					{
						{ "issuer", Root },
						{ "authorization_endpoint", Root + "/authorize" },
						{ "token_endpoint", Root + "/token" },
						{ "userinfo_endpoint", Root + "/userinfo" },
						{ "end_session_endpoint", Root + "/logout" }
					}));
					break;
				case "GET /authorize":
					Authorize(context, request.QueryString);
					break;
				case "POST /token":
					var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(ReadBody(request)));
					// The client may send its id in the form or as HTTP Basic credentials.
					var basic = request.Headers["Authorization"];
					if (form["client_id"] == null && basic != null && basic.StartsWith("Basic "))
						form["client_id"] = HttpUtility.UrlDecode(Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6))).Split(':')[0]);
					Token(context, form);
					break;
				case "GET /userinfo":
					var bearer = (request.Headers["Authorization"] ?? "").Replace("Bearer ", "");
					bool known;
					// A token here stays valid for the server's whole life because its exp claim
					// is never checked, while a real provider refuses expired tokens.
					lock (codes) known = accessTokens.Contains(bearer);
					if (known)
						Reply(context, 200, "application/json", JsonSerializer.Serialize(new Dictionary<string, string> { { "sub", Subject }, { "email", email } }));
					else
						Reply(context, 401, "application/json", "{\"error\":\"invalid_token\"}");
					break;
				case "GET /logout":
					Reply(context, 200, "text/html", "<html><head><title>Signed out</title></head><body></body></html>");
					break;
				default:
					Reply(context, 404, "text/plain", "");
					break;
			}
		}

		void Authorize(HttpListenerContext context, NameValueCollection query)
		{
			// Google also accepts requests without PKCE and answers by redirecting to
			// redirect_uri; here an S256 challenge is required, redirect_uri is ignored and no
			// redirect is made.
			if (string.IsNullOrEmpty(query["client_id"]) || query["code_challenge_method"] != "S256" || string.IsNullOrEmpty(query["code_challenge"]))
			{
				Reply(context, 400, "text/html", "<html><head><title>Error 400</title></head><body>invalid_request</body></html>");
				return;
			}
			var code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			lock (codes)
				codes[code] = new Grant { ClientId = query["client_id"], Nonce = query["nonce"], Challenge = query["code_challenge"] };
			var title = "Success state=" + HttpUtility.UrlEncode(query["state"] ?? "") + "&code=" + code;
			Reply(context, 200, "text/html", "<html><head><title>" + HttpUtility.HtmlEncode(title) + "</title></head><body>Signed in as " + HttpUtility.HtmlEncode(email) + "</body></html>");
		}

		void Token(HttpListenerContext context, NameValueCollection form)
		{
			Grant grant = null;
			lock (codes)
			{
				// No client_secret is checked here, unlike Google's token endpoint, which requires
				// one from confidential clients.
				if (form["grant_type"] == "authorization_code" && codes.TryGetValue(form["code"] ?? "", out grant))
				{
					var challenge = Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"] ?? "")));
					if (grant.ClientId != form["client_id"] || grant.Challenge != challenge || ++grant.Uses > 1)
						grant = null;
				}
				else if (form["grant_type"] == "refresh_token" && refreshTokens.TryGetValue(form["refresh_token"] ?? "", out var clientId) && clientId == form["client_id"])
				{
					grant = new Grant { ClientId = clientId };
					Refreshes++;
				}
			}
			if (grant == null)
			{
				Reply(context, 400, "application/json", "{\"error\":\"invalid_grant\"}");
				return;
			}

			var accessToken = Jwt(grant.ClientId, null);
			var idToken = Jwt(grant.ClientId, grant.Nonce);
			var refreshToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			lock (codes)
			{
				accessTokens.Add(accessToken);
				// The user info also answers for the ID token, which a Studio server checks a sign-in with.
				accessTokens.Add(idToken);
				refreshTokens[refreshToken] = grant.ClientId;
			}
			Reply(context, 200, "application/json", JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "access_token", accessToken },
				{ "id_token", idToken },
				{ "refresh_token", refreshToken },
				{ "token_type", "Bearer" },
				{ "expires_in", lifetimeSeconds }
			}));
		}

		string Jwt(string audience, string nonce)
		{
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var claims = new Dictionary<string, object>
			{
				{ "iss", Root }, { "aud", audience }, { "sub", Subject }, { "email", email },
				{ "iat", now }, { "exp", now + lifetimeSeconds }, { "jti", Guid.NewGuid().ToString("N") }
			};
			if (nonce != null)
				claims["nonce"] = nonce;
			var unsigned = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + Base64Url(JsonSerializer.SerializeToUtf8Bytes(claims));
			// Google signs ID tokens with RS256 keys that it publishes; these are HS256 with a
			// random key kept inside this server, so a client cannot check the signature.
			return unsigned + "." + Base64Url(HMACSHA256.HashData(key, Encoding.ASCII.GetBytes(unsigned)));
		}

		static string Base64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}
}
