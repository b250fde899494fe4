/*
 * Keeps one SignalR hub connection to the studio server for a session, handling connecting, server
 * command handlers, sends and a heartbeat that detects a dead link. ConnectAsync builds a fresh
 * HubConnection and ExpiringHubProxy through InitializeConnectionAndProxy, and RegisterCommand,
 * Send and Invoke then use that proxy. CheckLastActivity starts a 30-second timer. On each tick,
 * if no message arrived for over three minutes or the connection is down, TestConnection asks the
 * server for an echo and calls LostConnection when none comes within 30 seconds. _ConnectionGuid
 * marks the current connection generation so stale tests are dropped, and the leave-session token
 * ends tests and connects early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Dependencies.Studio;
using Mirilix.Core.Utilities.Extensions;
using Microsoft.AspNet.SignalR.Client;
using System.Net;
using System.Timers;
using System.Threading;
using Mirilix.Core.Utilities;
using Mirilix.PDF.Util;
using Thread = System.Threading.Thread;
using Timer = System.Timers.Timer;

namespace Mirilix.Common.Utilities.Studio.Sessions.ServerState.SignalR
{
	public partial class SignalRClient : ASignalRClient
	{
		/// <summary>
		/// The subscription for each server command name, kept so UnregisterCommand can dispose it.
		/// </summary>
		private readonly Dictionary<string, IDisposable> m_oOutstandingCommands = new Dictionary<string, IDisposable>();

		private HubConnection m_oHubConnection;

		private IHubProxy m_oProxy;

		private const int m_iDisconnectTimeout = 5;

		/// <summary>
		/// Milliseconds; serves as both the transport connect timeout and the default ConnectAsync
		/// wait.
		/// </summary>
		private readonly int m_iTimeout;

		private readonly String m_sURL;

		/// <summary>
		/// Fixed Authorization header value added to each new connection.
		/// </summary>
		private readonly string authorizationString;
		private readonly CancellationToken leaveSessionCancelToken;
		private readonly IStudioLogger logger;
		/// <summary>
		/// Regenerated on every new connection and in LostConnection; TestConnection compares
		/// against it to drop checks begun under an older connection.
		/// </summary>
		private Guid _ConnectionGuid;

		/// <summary>
		/// Subscribers to the public events, recorded so they can be detached from a connection
		/// that is being replaced or closed.
		/// </summary>
		private readonly List<Action<Exception>> ErrorHandlers = new List<Action<Exception>>();
		private readonly List<Action> ConnectionSlowHandlers = new List<Action>();
		private readonly List<Action> ClosedHandlers = new List<Action>();
		private readonly List<Action> ReconnectingHandlers = new List<Action>();
		private readonly List<Action> ReconnectedHandlers = new List<Action>();

		/// <summary>
		/// connectionSync serializes ConnectAsync, _TestConnectionLock lets one TestConnection run
		/// at a time, and _heartbeatLock orders timer ticks against activity stamps.
		/// </summary>
		private readonly SemaphoreSlim connectionSync = new SemaphoreSlim(1);
		private readonly SemaphoreSlim _TestConnectionLock = new SemaphoreSlim(1);
		private readonly SemaphoreSlim _heartbeatLock = new SemaphoreSlim(1);

		/// <summary>
		/// Set from a thread-pool task when the server echoes TestConnection; volatile lets the
		/// polling loop see that write.
		/// </summary>
		private volatile bool connected;

		/// <summary>
		/// UTC time of the last server message or the last passed connection test.
		/// </summary>
		private DateTime _lastActivity;

		private Timer _heartbeatTimer;
		private IExpiringAuthenticator _expiringAuthenticator;
		private IHostnameProvider _hostNameProvider;

		public SignalRClient(
			IHostnameProvider hostNameProvider,
			int pTimeout,
			string pAuthenticationHeaderString,
			CancellationToken pLeaveSessionCancelToken, IStudioLogger pLogger, IExpiringAuthenticator expiringAuthenticator)
		{
			// hostNameProvider is the only argument checked. SignalRHostname is read once here, so
			// later host changes do not move this client.
			if (hostNameProvider == null)
			{
				throw new ArgumentNullException(nameof(hostNameProvider));
			}

			var signalRBase = hostNameProvider.SignalRHostname;

            m_sURL = signalRBase;
            m_iTimeout = pTimeout;
			authorizationString = pAuthenticationHeaderString;

			leaveSessionCancelToken = pLeaveSessionCancelToken;
			logger = pLogger;
			_expiringAuthenticator = expiringAuthenticator;
			_hostNameProvider = hostNameProvider;
		}

		private void InitializeConnectionAndProxy()
		{
			// The new generation id comes first, so any TestConnection still waiting under the old
			// connection gives up.
			_ConnectionGuid = Guid.NewGuid();

			logger.Debug("InitializeConnectionAndProxy " + _ConnectionGuid);
			// Detaching first also removes the heartbeat timer and keeps the old connection's
			// events away from subscribers while it disconnects.
			if (m_oHubConnection != null)
			{
				UnRegisterErrorHandlers();
				m_oHubConnection.Disconnect();
			}

			// TransportConnectTimeout reads m_iTimeout as milliseconds; for example, 15000 gives
			// 15 seconds.
			m_oHubConnection = new HubConnection(m_sURL)
			{
				TransportConnectTimeout = TimeSpan.FromMilliseconds(m_iTimeout)
			};
			// A process-wide setting: it allows up to 10 concurrent HTTP connections per host for
			// every request in the process, not just this hub.
			ServicePointManager.DefaultConnectionLimit = 10;
			// ExpiringHubProxy replaces this value with a bearer token before each invoke when an
			// authenticator is present.
			m_oHubConnection.Headers.Add("Authorization", authorizationString);

			if (WebUtil.ProxyRequired)
			{
			}

			RegisterErrorHandlers();
			// Every later RegisterCommand, Send and Invoke goes through this proxy to the
			// StudioServerHub hub.
			m_oProxy = new ExpiringHubProxy(_expiringAuthenticator, _hostNameProvider, m_oHubConnection, "StudioServerHub");
		}

		
		/// <summary>
		/// Handlers stay in their lists after detaching. The heartbeat timer is removed too, so
		/// CheckLastActivity has to be called again to resume monitoring.
		/// </summary>
		void UnRegisterErrorHandlers()
		{
			if (_heartbeatTimer != null)
			{
				CleanUpTimer();
			}

			foreach (var errorHandler in ErrorHandlers)
			{
				m_oHubConnection.Error -= errorHandler;
			}

			foreach (var connectionSlowHandler in ConnectionSlowHandlers)
			{
				m_oHubConnection.ConnectionSlow -= connectionSlowHandler;
			}

			foreach (var closedHandler in ClosedHandlers)
			{
				m_oHubConnection.Closed -= closedHandler;
			}

			foreach (var reconnectingHandler in ReconnectingHandlers)
			{
				m_oHubConnection.Reconnecting -= reconnectingHandler;
			}

			foreach (var reconnectedHandler in ReconnectedHandlers)
			{
				m_oHubConnection.Reconnected -= reconnectedHandler;
			}
		}

        /// <summary>
        /// Each add is recorded and, when a connection exists, attached to it at once; remove
        /// undoes both. Handlers added before the first connect are only recorded. The four events
        /// below follow the same pattern.
        /// </summary>
        public override event Action<Exception> Error
		{
			add
			{
				ErrorHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Error += value;

				}
			}
			remove
			{
				ErrorHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Error -= value;
				}
			}
		}

        public override event Action ConnectionSlow
		{
			add
			{
				ConnectionSlowHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.ConnectionSlow += value;

				}
			}
			remove
			{
				ConnectionSlowHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.ConnectionSlow -= value;

				}
			}
		}

        public override event Action Closed
		{
			add
			{
				ClosedHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Closed += value;

				}
			}
			remove
			{
				ClosedHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Closed -= value;

				}
			}
		}

        public override event Action Reconnecting
		{
			add
			{
				ReconnectingHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnecting += value;

				}
			}
			remove
			{
				ReconnectingHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnecting -= value;

				}
			}
		}
        public override event Action Reconnected
		{
			add
			{
				ReconnectedHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnected += value;

				}
			}
			remove
			{
				ReconnectedHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnected -= value;

				}
			}
		}
        /// <summary>
        /// Raised by LostConnection after the connection has been closed.
        /// </summary>
        public override event Action LostSessionConnection;

		/// <summary>
		/// Returns false when the session is cancelled or the wait runs out, true when already
		/// connected, and otherwise the Connected state after Start. Exceptions from Start are
		/// logged and rethrown.
		/// </summary>
		public override async Task<bool> ConnectAsync(int? pTimeoutOverride = null)
		{
			try
			{
				if (leaveSessionCancelToken.IsCancellationRequested)
				{
					return false;
				}

				logger.Debug("ConnectAsync");
				// A blocking wait, so only one caller builds a connection at a time; a caller that
				// waited then takes the early return if the first caller connected.
				connectionSync.Wait();

				if (Connected)
				{
					logger.Debug("Already connected, returning true");
					return true;
				}

				InitializeConnectionAndProxy();

				var connectStart = m_oHubConnection.Start();
				// With pTimeoutOverride null and m_iTimeout 10000, the wait is 10 seconds; an
				// override of 2000 makes it 2. On timeout Start keeps running, and CancelConnect
				// can stop it while it is still Connecting.
				var timerTask = Task.Delay(TimeSpan.FromMilliseconds(pTimeoutOverride ?? m_iTimeout));
				var endTask = await Task.WhenAny(connectStart, timerTask);
				if (endTask == connectStart)
				{
					//pass along exception
					await connectStart;
					// A new connection starts with no heartbeat, so CheckLastActivity must be
					// called again to monitor it.
					if (_heartbeatTimer != null)
					{
						CleanUpTimer();
					}

					if (m_oHubConnection.Transport != null)
					{
						logger.Debug("Connected to signalr, transport: " + m_oHubConnection.Transport.Name);
					}
					else
					{
						logger.Warn("Connected to signalr with null transport");
					}
				}
				else
				{
					return false;
				}

				return Connected;
			}
			catch (Exception e)
			{
				logger.WarnException("Error connecting to signalr", e);
				throw;
			}
			finally
			{
				connectionSync.Release();
			}
		}


		/// <summary>
		/// Stamps activity now and starts a timer that calls CheckConnectionTimerElapsed every
		/// 30,000 ms.
		/// </summary>
		public override void CheckLastActivity()
		{
			_lastActivity = DateTime.UtcNow;

			//create timer
			_heartbeatTimer = new Timer(30 * 1000);
			_heartbeatTimer.Elapsed += CheckConnectionTimerElapsed;
			_heartbeatTimer.Start();
		}

		/// <summary>
		/// Acts only while the connection is Connecting and waits up to 5 seconds for it to stop;
		/// every exception, including one from a null connection, is swallowed.
		/// </summary>
		public override void CancelConnect()
		{
			try
			{
				if (m_oHubConnection.State == ConnectionState.Connecting)
				{
					m_oHubConnection.Stop(TimeSpan.FromSeconds(5));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// False before the first connect.
		/// </summary>
		public override bool Connected
		{
			get { return m_oHubConnection != null && m_oHubConnection.State == ConnectionState.Connected; }
		}

		/// <summary>
		/// DebuggerHidden keeps the debugger from stepping in. Handlers are still attached while
		/// Disconnect runs, so subscribers can see that close; exceptions are swallowed.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public override void Close(bool pWaitForExit)
		{
			try
			{
				m_oHubConnection.Disconnect();
				UnRegisterErrorHandlers();
			}
			catch
			{
			}
		}

		/// <summary>
		/// The wrapper writes the command name under EventName into each payload, replacing any
		/// value the server sent, so one handler can tell several commands apart.
		/// </summary>
		public override void RegisterCommandAddEventName(string pResponseCommand,
			Action<Dictionary<string, string>> pResponseHandler)
		{

			Action<Dictionary<string, string>> lAction = delegate(Dictionary<string, string> pData)
			{
				pData["EventName"] = pResponseCommand;

				pResponseHandler(pData);
			};

			RegisterCommand(pResponseCommand, lAction);
		}

		/// <summary>
		/// Registers a command from the server
		/// </summary>
		/// <param name="pResponseCommand">The server request string</param>
		/// <param name="pResponseHandler">The handler</param>
		public override void RegisterCommand(string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler)
		{
			// Needs the proxy that ConnectAsync created. LogLatestActivity wraps the handler so
			// each message counts as activity, and registering the same name again replaces the
			// stored subscription.
			m_oOutstandingCommands[pResponseCommand] = m_oProxy.On<Dictionary<string, string>>(pResponseCommand, LogLatestActivity(pResponseHandler));
		}

		/// <summary>
		/// A name that was never registered throws KeyNotFoundException; the entry is set to null
		/// rather than removed, so a second call for the same name throws NullReferenceException.
		/// </summary>
		public override void UnregisterCommand(string pResponseCommand)
		{
			m_oOutstandingCommands[pResponseCommand].Dispose();
			m_oOutstandingCommands[pResponseCommand] = null;
		}

		/// <summary>
		/// Sends data to the server
		/// </summary>
		/// <param name="pCommand">Server method name</param>
		/// <param name="pData">Data to send</param>
		public override void Send(string pCommand, Dictionary<string, string> pData)
		{
			// Returns without awaiting the invocation, so its completion and errors are not
			// observed here.
			m_oProxy.Invoke(pCommand, pData);
		}
		
		public override Task<T> Invoke<T>(String method, params Object[] args)
		{
			// Routed through ExpiringHubProxy, which refreshes the bearer header first.
			return m_oProxy.Invoke<T>(method, (object[])args);
		}
		/// <summary>
		/// Asks the server to echo a TestConnection message. An echo stamps activity; a missing
		/// echo, a disconnected state or an exception calls LostConnection. Cancellation returns
		/// without either.
		/// </summary>
		internal async Task TestConnection()
		{
			if (leaveSessionCancelToken.IsCancellationRequested)
			{
				return;
			}

			// Captured before the lock wait: if LostConnection or a new connection changes
			// _ConnectionGuid meanwhile, the comparison below drops this now stale check.
			Guid currentGuid = _ConnectionGuid;
			// This wait sits outside the try, so a cancellation during it throws
			// OperationCanceledException to the caller.
			await _TestConnectionLock.WaitAsync(leaveSessionCancelToken);
			if (leaveSessionCancelToken.IsCancellationRequested)
			{
				return;
			}

			try
			{
				//check that the connection request has not been obsoleted
				if (currentGuid != _ConnectionGuid)
				{
					return;
				}

				logger.Debug("Testing connection " + currentGuid);
				connected = false;
				// The echo handler is disposed when the using block ends, so an echo arriving
				// after the deadline is ignored.
				using (m_oProxy.On("TestConnection", () =>
				{
					Task.Run(() =>
					{
						connected = true;
						logger.Debug("Connection test passed");
					});
				}))
				{
					if (!Connected)
					{
						LostConnection();
						return;
					}

					var startedAttempt = DateTime.UtcNow;

					// Waits for the invoke or 30 seconds, and the loop shares the same start time.
					// If the invoke completes after 2 s, the loop polls every 100 ms for up to 28
					// s more; if the delay wins, 30 s have passed and the loop is skipped. A
					// failed invoke is not rethrown here.
					await Task.WhenAny(m_oProxy.Invoke("TestConnection", TestConnectionData),
						Task.Delay(TimeSpan.FromSeconds(30)));

					while (!connected && (DateTime.UtcNow - startedAttempt) < TimeSpan.FromSeconds(30))
					{
						if (leaveSessionCancelToken.IsCancellationRequested)
						{
							return;
						}

						await Task.Delay(100);
					}

					if (leaveSessionCancelToken.IsCancellationRequested)
					{
						return;
					}

					if (!connected)
					{
						LostConnection();
					}
					else
					{
						_lastActivity = DateTime.UtcNow;
					}
				}
			}
			catch (Exception)
			{
				LostConnection();
			}
			finally
			{
				_TestConnectionLock.Release();
			}
		}

		/// <summary>
		/// The new generation id makes queued tests abandon. Close detaches handlers and the
		/// heartbeat timer, then subscribers are told on the calling thread.
		/// </summary>
		void LostConnection()
		{
			logger.Debug("Lost connection");
			_ConnectionGuid = Guid.NewGuid();
			Close(false);
			if (LostSessionConnection != null)
			{
				LostSessionConnection();
			}
		}

		/// <summary>
		/// async void timer handler, so exceptions are caught and logged here. The timer stops
		/// while a check runs, so ticks do not overlap. Example: activity 3 min 10 s ago triggers a
		/// test, while activity 2 min ago on a live connection does nothing. LostConnection sets
		/// _heartbeatTimer to null, so the finally block does not restart the timer after a lost
		/// connection.
		/// </summary>
		private async void CheckConnectionTimerElapsed(Object state, ElapsedEventArgs args)
		{
			try
			{
				await _heartbeatLock.WaitAsync();
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Stop();
				}

				if (leaveSessionCancelToken.IsCancellationRequested)
				{
					return;
				}

				if (DateTime.UtcNow - _lastActivity > TimeSpan.FromMinutes(3) || !Connected)
				{
					await TestConnection();
				}
			}

			catch (Exception ex)
			{
				logger.WarnException("Check connection timer error", ex);
			}
			finally
			{
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Start();
				}

				_heartbeatLock.Release();
			}
		}
		/// <summary>
		/// Each server message stamps _lastActivity under _heartbeatLock on the thread pool, then
		/// runs the handler outside the lock. While a heartbeat test holds the lock, both wait for
		/// it. Handlers run off the receive thread, with no order guaranteed among them.
		/// </summary>
		private Action<Dictionary<string, string>> LogLatestActivity(Action<Dictionary<string, string>> innerAction)
		{
			return dictionary =>
			{
				Task.Run(() =>
				{
					try
					{
						_heartbeatLock.Wait();
						_lastActivity = DateTime.UtcNow;
					}
					finally
					{
						_heartbeatLock.Release();
					}

					innerAction(dictionary);
				});

			};
		}

		/// <summary>
		/// Each step has its own try, so a failure in Stop or Close does not skip the rest; the
		/// intended end state is the timer detached and the field null.
		/// </summary>
		void CleanUpTimer()
		{
			try
			{
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Stop();
				}
			}
			catch
			{
				//ignored
			}

			try
			{
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Close();
				}
			}
            catch
            {
                //ignored
            }

            try
			{
				_heartbeatTimer.Elapsed -= CheckConnectionTimerElapsed;
				_heartbeatTimer = null;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Probes only while heartbeat monitoring is on; the test task is not awaited.
		/// </summary>
		void OnError(Exception e)
		{
			logger.ErrorException("Error", e);
			if (_heartbeatTimer != null)
			{
				TestConnection();
			}
		}

		/// <summary>
		/// These state handlers each log and start an unawaited TestConnection; _TestConnectionLock
		/// and the generation check keep overlapping calls from running together.
		/// </summary>
		void OnReconnecting()
		{
			logger.Debug("Reconnecting");
			TestConnection();
		}
		void OnReconnected()
		{
			logger.Debug("Reconnected");
			TestConnection();
		}
		void OnClosed()
		{
			logger.Debug("Closed");
			TestConnection();
		}

		void OnConnectionSlow()
		{
			logger.Debug("ConnectionSlow");
			TestConnection();
		}
	}
}
