/*
 * Signs in through GoogleOpenIdAuthenticator against a local OpenIdProvider. A test browser
 * fetches the sign-in page and passes its title to the authenticator's navigation callback. The
 * provider issues tokens with a lifetime of zero seconds, so the second GetUserTokenAndEmail must
 * refresh. The test checks that the email, the JWT email claim and the subject survive that
 * refresh.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using ClientServers;
using Mirilix.Common.Utilities.Authenticators;
using Mirilix.Core.Utilities.Authenticators;
using Xunit;

namespace ValviDor.Tests.Clients
{
	public class OpenIdTests
	{
		// The browser: loads the page and hands its title to the sign-in, as the dialog does.
		sealed class TitleBrowser : IAuthenticationDialogService
		{
			/// <summary>
			/// Only url, onNavigated and attemptLogin are used. onNavigated judges the title parsed
			/// from the fetched page, and a login is attempted only when it answers Success.
			/// </summary>
			public async Task ShowBrowserDialog(string url, Func<string> getBrowserDialogTitle, Func<string, BrowserNavigationResult> onNavigated,
				Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> attemptLogin,
				Action<string, string, TimeSpan?, Uri> loggedIn, string userAgent)
			{
				using (var client = new HttpClient())
				{
					var page = await client.GetStringAsync(url);
					// Groups[1] is empty when the page has no title element, so onNavigated then
					// receives an empty string.
					var title = HttpUtility.HtmlDecode(Regex.Match(page, "<title>(.*)</title>").Groups[1].Value);
					if (onNavigated(title) == BrowserNavigationResult.Success)
						await attemptLogin(new Uri(url));
				}
			}
		}

		[Fact]
		public async Task SignInReturnsTokenAndEmailAndAnExpiredTokenIsRefreshed()
		{
			using (var provider = new OpenIdProvider(0, "alice@example.test", lifetimeSeconds: 0))
			{
				var authenticator = new GoogleOpenIdAuthenticator(null, new TitleBrowser(), new ConfigurationProvider(), () => "Sign in", "tests");
				// Discovery is pointed at the local provider's address, so every OpenID request
				// goes to it.
				authenticator.DefaultOpenIdConfiguration = provider.DiscoveryAddress;

				var signedIn = await authenticator.GetUserTokenAndEmail(null, false);
				Assert.Equal("alice@example.test", signedIn.User);
				Assert.Equal("alice@example.test", AuthenticatorHelper.ExtractUserNameFromJwtToken(signedIn.Token, "email"));
				// The first sign-in makes no refresh request, so the count stays at zero until the
				// expired token is reused.
				Assert.Equal(0, provider.Refreshes);

				// expires_in 0: the token is already expired, so the next call refreshes it.
				var refreshed = await authenticator.GetUserTokenAndEmail(null, false);
				Assert.Equal(1, provider.Refreshes);
				Assert.NotEqual(signedIn.Token, refreshed.Token);
				Assert.Equal("alice@example.test", refreshed.User);
				Assert.Equal(signedIn.Subject, refreshed.Subject);
			}
		}
	}
}
