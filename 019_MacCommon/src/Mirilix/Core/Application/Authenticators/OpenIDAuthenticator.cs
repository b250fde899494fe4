using Mirilix.Core.Application.Helpers;

namespace Mirilix.Core.Application.Authenticators
{
    /// <summary>
    /// Signs in to a Studio server through its OpenID provider, in the platform's browser
    /// dialog.
    /// </summary>
    public class OpenIDAuthenticator
    {
        public OpenIDAuthenticator(IStudioDialogService pDialogService)
        {
            DialogService = pDialogService;
        }

        public IStudioDialogService DialogService { get; private set; }
    }
}
