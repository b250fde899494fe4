/*
 * Contract for a SignalR connection. Handlers are registered per response command and receive
 * string dictionaries. Send returns nothing, SendWaitForResponse returns the named response's
 * data, and Invoke returns a task of the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelleTro.Collaboration
{
	public interface ISignalRClient
	{
		bool Connected { get; }

		bool Connect ();

		void RegisterCommand (string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler);

		void Send (string method, params object[] args);

		Dictionary<string, string> SendWaitForResponse (string pCommand, string pResponseCommand, Dictionary<string, string> pData);

		Task<T> Invoke<T> (string method, params object[] args);

		void Close (bool pSendExit);

		event Action OnConnectionSlow;
	}
}
