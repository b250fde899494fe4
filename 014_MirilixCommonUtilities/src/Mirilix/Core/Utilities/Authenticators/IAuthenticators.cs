using System;
using System.Threading.Tasks;
using Mirilix.Acme.RevuClient.Models;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// What a title or URL seen by the sign-in browser means for the sign-in.
    /// </summary>
    public enum BrowserNavigationResult
    {
        Nothing,
        Success,
        Error,
        Cancel,
        Close,
        Default
    }

    /// <summary>
    /// Gives the addresses of the collaboration servers.
    /// </summary>
    public interface IHostnameProvider
    {
        string SignalRHostname { get; }
    }

    /// <summary>
    /// Gives a user token that is valid now, signing in again or refreshing as needed.
    /// </summary>
    public interface IExpiringAuthenticator
    {
        Task<string> GetUserToken(IHostnameProvider hostnameProvider);
    }

    /// <summary>
    /// Shows the sign-in browser (019's BBAuthenticationDialog takes the same arguments after its
    /// title) and completes when it closes.
    /// </summary>
    public interface IAuthenticationDialogService
    {
        Task ShowBrowserDialog(string url, Func<string> getBrowserDialogTitle, Func<string, BrowserNavigationResult> onNavigated,
            Func<string, BrowserNavigationResult> onNavigating, Func<Uri, Task<bool>> attemptLogin,
            Action<string, string, TimeSpan?, Uri> loggedIn, string userAgent);
    }

    public interface IOpenIdAuthenticator
    {
        Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, bool noPrompt);

        Task<UserTokenResult> GetUserTokenAndEmail(IHostnameProvider hostnameProvider, OpenIdConnectConfiguration configuration, bool noPrompt);

        Task Logout(bool clearCookies);

        Task<Uri> GetConfigurationPath(IHostnameProvider hostnameProvider);

        Task<OpenIdConnectConfiguration> GetConfiguration(string configUrl);
    }

    /// <summary>
    /// A signed-in user's token, e-mail (user name), subject, expiry and the code it was got with.
    /// </summary>
    public class UserTokenResult
    {
        public UserTokenResult(string token, string user, string subject, DateTimeOffset expiresOn, string code)
        {
            Token = token;
            User = user;
            Subject = subject;
            ExpiresOn = expiresOn;
            Code = code;
        }

        public string Token { get; }

        public string User { get; }

        public string Subject { get; }

        public DateTimeOffset ExpiresOn { get; }

        public string Code { get; }
    }
}
