using System.Collections.Generic;

namespace Mirilix.Common.Utilities.Studio.Sessions.ServerState.SignalR
{
	public partial class SignalRClient
	{
		/// <summary>
		/// The argument of the TestConnection call, which the server echoes back without arguments.
		/// </summary>
		private static readonly Dictionary<string, string> TestConnectionData = new Dictionary<string, string>();

		/// <summary>
		/// Attaches this client's own handlers (each tests the connection) and the stored listeners
		/// to the current HubConnection; UnRegisterErrorHandlers detaches the listeners.
		/// </summary>
		void RegisterErrorHandlers()
		{
			m_oHubConnection.Error += OnError;
			m_oHubConnection.Reconnecting += OnReconnecting;
			m_oHubConnection.Reconnected += OnReconnected;
			m_oHubConnection.Closed += OnClosed;
			m_oHubConnection.ConnectionSlow += OnConnectionSlow;

			foreach (var errorHandler in ErrorHandlers)
			{
				m_oHubConnection.Error += errorHandler;
			}

			foreach (var connectionSlowHandler in ConnectionSlowHandlers)
			{
				m_oHubConnection.ConnectionSlow += connectionSlowHandler;
			}

			foreach (var closedHandler in ClosedHandlers)
			{
				m_oHubConnection.Closed += closedHandler;
			}

			foreach (var reconnectingHandler in ReconnectingHandlers)
			{
				m_oHubConnection.Reconnecting += reconnectingHandler;
			}

			foreach (var reconnectedHandler in ReconnectedHandlers)
			{
				m_oHubConnection.Reconnected += reconnectedHandler;
			}
		}
	}
}
