// Stand-in for the PDF engine: the engine's event aggregator (GetEvent<T>().Subscribe/Unsubscribe/Raise).
using System;
using System.Collections.Generic;

namespace Mirilix.PDF.Dependencies
{
	public enum EventThreadType { Publisher, Main, UI, Background }

	public sealed partial class BBEventToken
	{
		internal BBEventToken (object pHandler) { Handler = pHandler; }
		internal object Handler { get; }
	}

	public partial class Events : IEvents
	{
		readonly Dictionary<Type, object> m_oEvents = new Dictionary<Type, object> ();

		/// <summary>One event object per type, made on first request.</summary>
		public T GetEvent<T> () where T : new()
		{
			lock (m_oEvents) {
				if (!m_oEvents.TryGetValue (typeof (T), out var e))
					m_oEvents [typeof (T)] = e = new T ();
				return (T)e;
			}
		}
	}

	/// <summary>An event with a payload: subscribers run in the order they subscribed, on the raising thread.</summary>
	public partial class BBEvent<TPayload>
	{
		readonly List<BBEventToken> m_oTokens = new List<BBEventToken> ();

		public BBEventToken Subscribe (Action<TPayload> pHandler, Predicate<TPayload> filter = null, EventThreadType threadType = EventThreadType.Publisher, EventThreadType evtThread = EventThreadType.Publisher)
		{
			Action<TPayload> h = filter == null ? pHandler : p => { if (filter (p)) pHandler (p); };
			var token = new BBEventToken (h);
			lock (m_oTokens)
				m_oTokens.Add (token);
			return token;
		}

		public void Unsubscribe (BBEventToken pToken)
		{
			lock (m_oTokens)
				m_oTokens.Remove (pToken);
		}

		public void Raise (TPayload pPayload)
		{
			BBEventToken[] tokens;
			lock (m_oTokens)
				tokens = m_oTokens.ToArray ();
			foreach (var t in tokens)
				((Action<TPayload>)t.Handler) (pPayload);
		}

		public void Publish (TPayload pPayload) => Raise (pPayload);
	}
}

namespace Mirilix.PDF
{
	/// <summary>The engine's events by type.</summary>
	public interface IEvents
	{
		T GetEvent<T> () where T : new();
	}
}
