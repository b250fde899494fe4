/*
 * Creates SignalRClient instances for ISignalRFactory, passing every argument through unchanged,
 * so each call yields a client with its own connection state.
 */
using System.Threading;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Dependencies.Studio;

namespace Mirilix.Common.Utilities.Studio.Sessions.ServerState.SignalR
{
	public class SignalRFactory : ISignalRFactory
	{
		/// <summary>
		/// pTimeout is in milliseconds, as SignalRClient reads it; a null provider throws
		/// ArgumentNullException from the client constructor.
		/// </summary>
		public ASignalRClient Create(IHostnameProvider pHostnameProvider, int pTimeout, string pAuthenticationHeader, CancellationToken pCancelToken,
			IStudioLogger pStudioLogger, IExpiringAuthenticator pExpiringAuthenticator)
		{
			return new SignalRClient(pHostnameProvider, pTimeout, pAuthenticationHeader, pCancelToken, pStudioLogger, pExpiringAuthenticator);
		}
	}
}
