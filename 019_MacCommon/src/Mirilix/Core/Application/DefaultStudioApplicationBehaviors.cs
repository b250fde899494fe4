using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.Authenticators;
using Mirilix.Core.Application.Helpers;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// What the application does for the Studio client: JoinProjectFunction opens a project
    /// (server, signed-in user, project id) and tells whether it could; OpenIDAuthenticator signs
    /// in on servers that use OpenID.
    /// </summary>
    public class DefaultStudioApplicationBehaviors
    {
        public DefaultStudioApplicationBehaviors(IStudioDialogService pDialogService)
        {
            DialogService = pDialogService;
        }

        public IStudioDialogService DialogService { get; private set; }

        public Func<StudioEndpoint, StudioUser, string, Task<bool>> JoinProjectFunction { get; set; }

        public OpenIDAuthenticator OpenIDAuthenticator { get; set; }
    }
}
