// Stand-in for the Dropbox, Box and ShareFile web services: hosting, sign-in and tokens.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CloudDrives
{
	/// <summary>
	/// The server: Kestrel on 127.0.0.1, the sign-in pages of the three services, and their APIs
	/// over the drive folders under Root, plus a WebDAV drive at /dav/ for pWebDavUser
	/// ("name:password"). Tests start it in their own process with StartAsync.
	/// </summary>
	public class CloudDrivesServer : IAsyncDisposable
	{
		private readonly WebApplication m_oApp;
		private readonly ConcurrentDictionary<string, bool> m_oCodes = new ConcurrentDictionary<string, bool>();
		private readonly ConcurrentDictionary<string, bool> m_oTokens = new ConcurrentDictionary<string, bool>();
		private readonly ConcurrentDictionary<string, bool> m_oRefreshTokens = new ConcurrentDictionary<string, bool>();

		private CloudDrivesServer(WebApplication pApp, string pRoot, string pSubdomain)
		{
			m_oApp = pApp;
			Root = pRoot;
			Subdomain = pSubdomain;
		}

		public string Root { get; private set; }

		/// <summary>
		/// The ShareFile account's subdomain, handed out with its tokens.
		/// </summary>
		public string Subdomain { get; private set; }

		public string Address { get; private set; }

		public static async Task<CloudDrivesServer> StartAsync(string pRoot, int pPort, string pSubdomain = "local", string pWebDavUser = null, bool pLog = false)
		{
			string root = Path.GetFullPath(pRoot);
			foreach (string drive in new[] { "dropbox", "box", "sharefile", "webdav" })
				Directory.CreateDirectory(Path.Combine(root, drive));

			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = root });
			builder.Logging.ClearProviders();
			if (pLog)
				builder.Logging.AddSimpleConsole();
			builder.WebHost.ConfigureKestrel(options =>
			{
				options.Listen(IPAddress.Loopback, pPort);
				options.Limits.MaxRequestBodySize = null;
			});
			WebApplication app = builder.Build();

			CloudDrivesServer server = new CloudDrivesServer(app, root, pSubdomain);
			server.MapSignIn();
			new DropboxApi(server, new Drive(Path.Combine(root, "dropbox"))).Map(app);
			new BoxApi(server, new Drive(Path.Combine(root, "box"))).Map(app);
			new ShareFileApi(server, new Drive(Path.Combine(root, "sharefile"))).Map(app);
			new WebDavApi(new Drive(Path.Combine(root, "webdav")), pWebDavUser).Map(app);

			await app.StartAsync();
			server.Address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			return server;
		}

		public Task WaitForShutdownAsync()
		{
			return m_oApp.WaitForShutdownAsync();
		}

		public async ValueTask DisposeAsync()
		{
			await m_oApp.StopAsync();
			await m_oApp.DisposeAsync();
		}

		/// <summary>
		/// True when the request carries "Authorization: Bearer T" for a token this server gave out.
		/// </summary>
		public bool IsAuthorized(HttpRequest pRequest)
		{
			string header = pRequest.Headers.Authorization.ToString();
			return header.StartsWith("Bearer ", StringComparison.Ordinal) && m_oTokens.ContainsKey(header.Substring(7));
		}

		/// <summary>
		/// The sign-in pages: authorize signs the user in at once and sends the browser back to
		/// redirect_uri with a new code; token exchanges a code it gave out (or a refresh token) for
		/// a new access token.
		/// </summary>
		private void MapSignIn()
		{
			foreach (string path in new[] { "/oauth2/authorize", "/api/oauth2/authorize", "/oauth/authorize" })
			{
				m_oApp.MapGet(path, (HttpContext context) =>
				{
					string redirect = context.Request.Query["redirect_uri"];
					if (context.Request.Query["response_type"] != "code" || string.IsNullOrEmpty(redirect))
						return Results.BadRequest("response_type=code and redirect_uri are required");
					string code = NewSecret();
					m_oCodes[code] = true;
					string state = context.Request.Query["state"];
					string location = redirect + (redirect.Contains('?') ? "&" : "?") + "code=" + Uri.EscapeDataString(code)
						+ (string.IsNullOrEmpty(state) ? string.Empty : "&state=" + Uri.EscapeDataString(state));
					return Results.Redirect(location);
				});
			}
			foreach (string path in new[] { "/oauth2/token", "/oauth/token" })
			{
				m_oApp.MapPost(path, (Func<HttpContext, Task<IResult>>)(async context =>
				{
					IFormCollection form = await context.Request.ReadFormAsync();
					string grant = form["grant_type"];
					bool granted;
					if (grant == "authorization_code")
						granted = m_oCodes.TryRemove(form["code"].ToString(), out _);
					else if (grant == "refresh_token")
						granted = m_oRefreshTokens.TryRemove(form["refresh_token"].ToString(), out _);
					else
						return Results.Json(new Dictionary<string, object> { ["error"] = "unsupported_grant_type" }, statusCode: 400);
					if (!granted)
						return Results.Json(new Dictionary<string, object> { ["error"] = "invalid_grant" }, statusCode: 400);

					string token = NewSecret();
					string refresh = NewSecret();
					m_oTokens[token] = true;
					m_oRefreshTokens[refresh] = true;
					return Results.Json(new Dictionary<string, object>
					{
						["access_token"] = token,
						["refresh_token"] = refresh,
						["token_type"] = "bearer",
						["expires_in"] = 3600,
						["subdomain"] = Subdomain,
						["appcp"] = "sharefile.com"
					});
				}));
			}
			m_oApp.MapGet("/logout", () => Results.Ok());
		}

		private static string NewSecret()
		{
			return Guid.NewGuid().ToString("N");
		}
	}
}
