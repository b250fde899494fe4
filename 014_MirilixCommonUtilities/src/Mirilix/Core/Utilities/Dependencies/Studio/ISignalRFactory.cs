using System.Threading;
using Mirilix.Core.Utilities.Authenticators;

namespace Mirilix.Core.Utilities.Dependencies.Studio
{
    /// <summary>
    /// Makes the platform's hub client for a session.
    /// </summary>
    public interface ISignalRFactory
    {
        ASignalRClient Create(IHostnameProvider pHostnameProvider, int pTimeout, string pAuthenticationHeader, CancellationToken pCancelToken,
            IStudioLogger pStudioLogger, IExpiringAuthenticator pExpiringAuthenticator);
    }
}
