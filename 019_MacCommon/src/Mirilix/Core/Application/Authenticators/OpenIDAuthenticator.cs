using System;
using System.Threading.Tasks;
using Mirilix.Common.Utilities.Authenticators;
using Mirilix.Core.Application.Helpers;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Framework.Util;

namespace Mirilix.Core.Application.Authenticators
{
    /// <summary>
    /// Signs in to a Studio server through its OpenID provider, in the platform's browser
    /// dialog: 014's OpenID sign-in runs over this, which shows its pages in the dialog service's
    /// browser dialog.
    /// </summary>
    public class OpenIDAuthenticator : IAuthenticationDialogService
    {
        readonly GoogleOpenIdAuthenticator m_oAuthenticator;

        public OpenIDAuthenticator(IStudioDialogService pDialogService)
        {
            DialogService = pDialogService;
            m_oAuthenticator = new GoogleOpenIdAuthenticator(null, this, new ConfigurationProvider(), null, null);
        }

        public IStudioDialogService DialogService { get; private set; }

        /// <summary>
        /// The signed-in user's ID token and e-mail; null when the dialog was closed before the
        /// user signed in.
        /// </summary>
        public Task<UserTokenResult> SignIn()
        {
            return m_oAuthenticator.GetUserTokenAndEmail(null, false);
        }

        /// <summary>
        /// Forgets the token, so the next sign-in shows the provider's page again.
        /// </summary>
        public Task SignOut()
        {
            return m_oAuthenticator.Logout(false);
        }

        /// <summary>
        /// Shows url in the dialog service's browser dialog on the main thread, until the dialog
        /// closes: a page that does not end the sign-in leaves it open for the next.
        /// </summary>
        public Task ShowBrowserDialog(string url, Func<string> getBrowserDialogTitle, Func<string, BrowserNavigationResult> onNavigated,
            Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> attemptLogin,
            Action<string, string, TimeSpan?, Uri> loggedIn, string userAgent)
        {
            Task shown = null;
            MainThreadInvoker.ExecuteInvokeOnMainThread(() => shown = DialogService.ShowBrowserDialog(url,
                title => onNavigated(title) == BrowserNavigationResult.Success ? BrowserNavigationResult.Success : BrowserNavigationResult.Cancel,
                () => attemptLogin(new Uri(url))));
            return shown;
        }
    }
}
