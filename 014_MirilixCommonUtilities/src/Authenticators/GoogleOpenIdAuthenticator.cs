/*
 * Signs a user in with Google through an authorization-code flow with PKCE, shown in an embedded
 * browser dialog. GetUserTokenAndEmail first reuses a cached token if it has not expired, or
 * refreshes it under a lock. Otherwise it loads the discovery configuration, builds the authorize
 * URL and reads the result from the browser window title. It then redeems the code for tokens, and
 * stores the token result, refresh token and refresh delegate in shared base-class state for later
 * calls. Logout clears that cached token so the next call signs in again.
 */
using Mirilix.Acme.RevuClient.Models;
using Mirilix.Core.Utilities.Authenticators;
using IdentityModel;
using IdentityModel.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Networking;
using Mirilix.Core.Utilities.Studio.Errors;
using Mirilix.Core.Utilities.Threading;

namespace Mirilix.Common.Utilities.Authenticators
{
	public class GoogleOpenIdAuthenticator : AAuthenticator, IOpenIdAuthenticator
	{
		public GoogleOpenIdAuthenticator(IStudioLogger logger, IAuthenticationDialogService dialogService,
			IConfigurationProvider configProvider, Func<string> getBrowserDialogTitle, string userAgent)
			: base(logger, dialogService, null, configProvider, getBrowserDialogTitle, ResponseType,
				Scopes, string.Empty, ResponseUrl, UserNameField,
				userAgent,
				new Settings
				{
					ClientId = "YOUR_GOOGLE_CLIENT_ID",
					Secret = "YOUR_GOOGLE_CLIENT_SECRET"
				})
		{
		}

		/// <summary>
		/// When set, DefaultNonce replaces the random nonce and DefaultOpenIdConfiguration replaces
		/// the discovery address; they can be written only within the assembly and read only by
		/// this class.
		/// </summary>
		internal string DefaultNonce { private get; set; }
		internal string DefaultOpenIdConfiguration { private get; set; }

		public const string OpenIdConfiguration = "https://accounts.google.com/.well-known/openid-configuration";
		/// <summary>
		/// The discovery address used when DefaultOpenIdConfiguration is not set, in place of
		/// OpenIdConfiguration: a setting (environment variable VALVIDOR_OPENID_CONFIGURATION), by
		/// default the local sign-in replacement on this machine (stubs/ClientServers).
		/// </summary>
		internal static string OpenIdConfigurationSetting => Environment.GetEnvironmentVariable("VALVIDOR_OPENID_CONFIGURATION") ?? "http://127.0.0.1:5082/.well-known/openid-configuration";
		public const string ResponseType = "code id_token";
		public const string Scopes = "openid email profile";
		public const string ResponseUrl = "urn:ietf:wg:oauth:2.0:oob:auto";

		private const string UserNameField = "email";

		private const string LogoutUrl = "https://www.google.com/accounts/Logout";

		private readonly AsyncLock _sync = new AsyncLock();

		public override async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider,
			bool noPrompt)
		{
			return await GetUserTokenAndEmail(hostnameProvider, null, noPrompt);
		}

		public async Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider,
			OpenIdConnectConfiguration configuration, bool noPrompt)
		{
			// A cached token that has not expired is returned at once. An expired one is refreshed
			// only under _sync, and the expiry is checked again inside the lock, so concurrent
			// callers refresh once and the rest get the new token. If there is no refresh
			// delegate, or the refresh fails for another reason, control falls through to a full
			// interactive sign-in.
			if (TokenResult != null)
			{
				if (TokenResult.ExpiresOn <= DateTimeOffset.Now)
				{
					if (RefreshTokenProc != null)
					{
						using (await _sync.LockAsync())
						{
							if (TokenResult.ExpiresOn <= DateTimeOffset.Now)
							{
								try
								{
									TokenResult = await RefreshTokenProc(RefreshToken);
									return TokenResult;
								}
								catch (Exception ex)
								{
									Logger?.ErrorException("Error happened while refreshing token", ex);

									// Only an unreachable-server failure is rethrown; any other
									// refresh error is logged and leads to the interactive flow
									// below.
									if (StudioErrors.StudioIsUnreachable(ex))
									{
										throw new StudioUnreachableException(ex);
									}
								}
							}
							else
							{
								return TokenResult;
							}
						}
					}
				}
				else
				{
					return TokenResult;
				}
			}

			if (configuration != null)
			{
				Config = configuration;
			}
			else
			{
				// A configuration passed in by the caller skips the discovery request entirely.
				Config = await GetConfiguration(DefaultOpenIdConfiguration ?? OpenIdConfigurationSetting);
			}

			var nonce = DefaultNonce ?? CryptoRandom.CreateUniqueId(32);

			var stateValue = CryptoRandom.CreateUniqueId(32);

			// create code verifier

			var verifier = CryptoRandom.CreateUniqueId(32);

			var challenge = ToCodeChallenge(verifier);

			var target = new AuthorizeRequest(new Uri(Config.AuthorizationEndpoint))
				.CreateAuthorizeUrl(Setting.ClientId, ResponseType, Scopes, ResponseUrl,
					stateValue, nonce, responseMode: "fragment", codeChallenge: challenge,
					codeChallengeMethod: "S256");

			// prompt=none asks the provider to answer without showing any sign-in UI to the user.
			if (noPrompt)
			{
				target += @"&prompt=none";
			}

			NameValueCollection parsed = null;

			// The title callback parses the window title as a query string. For example,
			// "state=s&code=c" has two keys including code, which gives Success. A title
			// containing "Error 400" with at most one pair gives Error, and anything else keeps
			// waiting. The parsed pairs are captured for the success callback.
			await
				DialogService.ShowBrowserDialog(target, GetBrowserDialogTitle, title =>
				{
					if (string.IsNullOrEmpty(title))
					{
						return BrowserNavigationResult.Nothing;
					}

					parsed = HttpUtility.ParseQueryString(title);

					if (title.Contains("Error 400") && parsed.Count <= 1)
					{
						return BrowserNavigationResult.Error;
					}

					return parsed.Count > 1 && parsed.AllKeys.Contains("code")
						? BrowserNavigationResult.Success
						: BrowserNavigationResult.Nothing;
				}, c => { return BrowserNavigationResult.Nothing; },
					async navigatingUrl =>
					{
						var code = parsed["code"];

						var tokenResult = await GetTokenAsync(Config.TokenEndpoint, code, Setting.ClientId,
							ResponseUrl, verifier, Setting.Secret);

						var expiresOn = DateTimeOffset.UtcNow;
						// ExpiresIn is read as seconds, so "3600" gives one hour from now; text
						// that does not parse leaves 0, which makes the token expire at once.
						// Without ExpiresIn, the JWT's own expiry is used, or failing that
						// DefaultExpirationInSeconds.
						if (!string.IsNullOrEmpty(tokenResult.ExpiresIn))
						{
							long expireNum;
							long.TryParse(tokenResult.ExpiresIn, out expireNum);
							expiresOn = DateTimeOffset.Now.AddSeconds(expireNum);
						}
						else
						{
							var expiresOnDate = AuthenticatorHelper.ExtractExpiresOnFromJwtToken(tokenResult.AccessToken);
							expiresOn = expiresOnDate != null
								? expiresOnDate.Value
								: DateTimeOffset.Now.AddSeconds(DefaultExpirationInSeconds);
						}

						// Returning false leaves TokenResult unchanged, so the method returns
						// whatever was cached before.
						if (tokenResult.IdToken == null)
						{
							// NOTE: tokenResult with idToken was not extracted.
							// Perhaps scope "openid" is not specified in the auth request,
							// which is requesting idToken = "code id_token"

							return false;
						}
						TokenResult = new UserTokenResult(tokenResult.IdToken,
							AuthenticatorHelper.ExtractUserNameFromJwtToken(tokenResult.IdToken, UserNameField),
							AuthenticatorHelper.ExtractSubjectFromJwtToken(tokenResult.IdToken),
							expiresOn, code);

						// The refresh token and delegate stored here are what the expired-token
						// branch above uses on later calls.
						RefreshToken = tokenResult.RefreshToken;

						RefreshTokenProc = RefreshTokenFactoryMethod(Config.TokenEndpoint, TokenResult.Code,
							Setting.ClientId,
							ResponseUrl, verifier, Setting.Secret, Config.UserInfoEndpoint);

						return true;
					}, null, _userAgent);

			return TokenResult;
		}

		public override async Task Logout(bool clearCookies)
		{
			try
			{
				// The browser dialog is shown only when cookies should be cleared and the
				// configuration has an end-session endpoint. Every title it sees is answered with
				// Error.
				if (clearCookies)
				{
					if (!string.IsNullOrWhiteSpace(Config?.EndSessionEndpoint))
					{
						await
							DialogService.ShowBrowserDialog(LogoutUrl, GetBrowserDialogTitle,
								s => { return BrowserNavigationResult.Error; }, null, null, null, _userAgent);
					}
				}
			}
			catch (Exception e)
			{
				Logger?.ErrorException("Error happened while calling the Logout", e);
			}
			// Runs even if logout fails, so the next sign-in never reuses the old token.
			TokenResult = null;
		}

		/// <summary>
		/// Picks the same address as the discovery step in GetUserTokenAndEmail.
		/// </summary>
		public Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider)
		{
			return Task.FromResult(new Uri(DefaultOpenIdConfiguration ?? OpenIdConfigurationSetting));
		}

		public async Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl)
		{
			return await ConfigurationProvider.GetConfiguration(configUrl);
		}
	}

	/// <summary>
	/// Maps the snake_case keys of a discovery document onto properties when deserialized with
	/// Json.NET.
	/// </summary>
	internal class OpenIdConnectConfigurationInfo
	{
		[JsonProperty(PropertyName = "authorization_endpoint")]
		public string AuthorizationEndpoint { get; set; }

		[JsonProperty(PropertyName = "token_endpoint")]
		public string TokenEndpoint { get; set; }

		[JsonProperty(PropertyName = "end_session_endpoint")]
		public string EndSessionEndpoint { get; set; }

		[JsonProperty(PropertyName = "userinfo_endpoint")]
		public string UserInfoEndpoint { get; set; }

		[JsonProperty(PropertyName = "check_session_iframe")]
		public string CheckSessionIframe { get; set; }
	}
}
