// Stand-in for the Studio server: sign-in and account operations of its HTTP service, in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace StudioServer
{
	/// <summary>
	/// Kestrel on 127.0.0.1 serving the operations of the Studio HTTP service contract (005's IHttpService) that
	/// signing in needs, each as POST /Operation with the request's fields as JSON, answered with the response's
	/// fields; ErrorCode is 0 on success. Accounts and tokens live in memory.
	/// </summary>
	public partial class StudioServerHost : IAsyncDisposable
	{
		public const int ErrorNotSignedIn = 1;
		public const int ErrorWrongEmailOrPassword = 2;
		public const int ErrorAccountExists = 3;
		public const int ErrorNoSuchAccount = 4;

		public const string OpenIDSetting = "VALVIDOR_OPENID_CONFIGURATION";

		private static readonly HttpClient s_oHttp = new HttpClient();
		private readonly WebApplication m_oApp;
		private readonly ConcurrentDictionary<string, Account> m_oAccounts = new ConcurrentDictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		private readonly ConcurrentDictionary<string, Account> m_oTokens = new ConcurrentDictionary<string, Account>();

		private StudioServerHost(WebApplication pApp)
		{
			m_oApp = pApp;
		}

		public string Address { get; private set; }

		/// <summary>
		/// The e-mail addresses a lost-password request was accepted for, in order.
		/// </summary>
		public ConcurrentQueue<string> LostPasswordRequests { get; } = new ConcurrentQueue<string>();

		/// <summary>
		/// While set, the server is down: every request is answered 503 Service Unavailable (a test sets it).
		/// </summary>
		public bool Stopped { get; set; }

		/// <summary>
		/// Starts the server on pPort (0: a free port) with the accounts given as "email:password[:name]".
		/// </summary>
		public static async Task<StudioServerHost> StartAsync(int pPort, params string[] pUsers)
		{
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, pPort));
			WebApplication app = builder.Build();
			var server = new StudioServerHost(app);
			foreach (string user in pUsers)
			{
				string[] parts = user.Split(':');
				server.AddAccount(parts[0], parts.Length > 1 ? parts[1] : string.Empty, parts.Length > 2 ? parts[2] : parts[0]);
			}
			server.Map();
			await app.StartAsync();
			server.Address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/";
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

		public bool AddAccount(string pEmail, string pPassword, string pName)
		{
			return m_oAccounts.TryAdd(pEmail, new Account { Email = pEmail, Password = pPassword, Name = pName });
		}

		private void Map()
		{
			m_oApp.Use(async (context, next) =>
			{
				if (Stopped)
					context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
				else
					await next();
			});
			Operation("GetUserToken", request =>
			{
				if (!m_oAccounts.TryGetValue(Field(request, "UserEmail") ?? string.Empty, out Account account) || account.Password != Field(request, "UserPassword"))
					return Error(ErrorWrongEmailOrPassword);
				return SignIn(account);
			});
			// Not in the contract, which has no way to trade an OpenID sign-in for a user token: the ID token is
			// checked with the OpenID provider that gave it, and the account with the e-mail it names is used (made
			// if missing, with a password nobody knows).
			m_oApp.MapPost("/GetUserTokenForOpenID", async (HttpContext context) =>
			{
				string email;
				using (JsonDocument body = await JsonDocument.ParseAsync(context.Request.Body))
					email = await OpenIDEmail(Field(body.RootElement, "IDToken"));
				if (email == null)
					return Error(ErrorWrongEmailOrPassword);
				AddAccount(email, Guid.NewGuid().ToString("N"), email);
				return SignIn(m_oAccounts[email]);
			});
			Operation("GetIdentity", request =>
			{
				if (!m_oTokens.TryGetValue(Field(request, "UserToken") ?? string.Empty, out Account account))
					return Error(ErrorNotSignedIn);
				return Answer(new Dictionary<string, object> { ["DefaultName"] = account.Name, ["EmailAddress"] = account.Email, ["EmailAddressKey"] = account.Email.ToLowerInvariant() });
			});
			Operation("CreateAccount", request =>
			{
				string email = Field(request, "Email");
				if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(Field(request, "Password")))
					return Error(ErrorWrongEmailOrPassword);
				return AddAccount(email, Field(request, "Password"), Field(request, "DefaultName") ?? email) ? Answer(null) : Error(ErrorAccountExists);
			});
			Operation("LostPassword", request =>
			{
				string email = Field(request, "UserEmail") ?? string.Empty;
				if (!m_oAccounts.ContainsKey(email))
					return Error(ErrorNoSuchAccount);
				LostPasswordRequests.Enqueue(email);
				return Answer(null);
			});
			MapSessions();
			MapProjects();
			MapLists();
		}

		/// <summary>
		/// A new user token for pAccount, as a sign-in's answer.
		/// </summary>
		private IResult SignIn(Account pAccount)
		{
			string token = Guid.NewGuid().ToString("N");
			m_oTokens[token] = pAccount;
			return Answer(new Dictionary<string, object> { ["UserToken"] = token });
		}

		private void Operation(string pName, Func<JsonElement, IResult> pHandler)
		{
			m_oApp.MapPost("/" + pName, async (HttpContext context) =>
			{
				using (JsonDocument body = await JsonDocument.ParseAsync(context.Request.Body))
					return pHandler(body.RootElement);
			});
		}

		/// <summary>
		/// The e-mail of the user pToken was given to, as the OpenID provider's user info tells it (the provider found
		/// through its discovery document at VALVIDOR_OPENID_CONFIGURATION, as the program finds it); null when the
		/// provider does not know the token.
		/// </summary>
		private static async Task<string> OpenIDEmail(string pToken)
		{
			if (string.IsNullOrEmpty(pToken))
				return null;
			string discovery = Environment.GetEnvironmentVariable(OpenIDSetting) ?? "http://127.0.0.1:5082/.well-known/openid-configuration";
			using (JsonDocument configuration = JsonDocument.Parse(await s_oHttp.GetStringAsync(discovery)))
			using (var request = new HttpRequestMessage(HttpMethod.Get, Field(configuration.RootElement, "userinfo_endpoint")))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", pToken);
				using (HttpResponseMessage response = await s_oHttp.SendAsync(request))
				{
					if (!response.IsSuccessStatusCode)
						return null;
					using (JsonDocument info = JsonDocument.Parse(await response.Content.ReadAsStringAsync()))
						return Field(info.RootElement, "email");
				}
			}
		}

		private static string Field(JsonElement pRequest, string pName)
		{
			return pRequest.ValueKind == JsonValueKind.Object && pRequest.TryGetProperty(pName, out JsonElement value) && value.ValueKind == JsonValueKind.String
				? value.GetString() : null;
		}

		private static IResult Error(int pCode)
		{
			return Results.Json(new Dictionary<string, object> { ["ErrorCode"] = pCode });
		}

		private static IResult Answer(Dictionary<string, object> pFields)
		{
			var answer = pFields ?? new Dictionary<string, object>();
			answer["ErrorCode"] = 0;
			return Results.Json(answer);
		}

		private class Account
		{
			public string Email;
			public string Password;
			public string Name;
		}
	}
}
