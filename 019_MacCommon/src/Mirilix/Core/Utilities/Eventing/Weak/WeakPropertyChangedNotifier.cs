/*
 * Raises PropertyChanged without keeping listeners alive. Each non-null handler added becomes a
 * Subscription holding only a weak reference to its target plus its method, or the delegate itself
 * when it has no target. Adding, removing and raising share one list under its lock; raising
 * prunes dead entries, then calls a copy outside the lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Mirilix.Core.Utilities.Eventing.Weak
{
	/// <summary>
	/// Raises PropertyChanged while holding its listeners weakly, so a subscription alone does
	/// not keep a listener alive; listeners that were collected are dropped when the event is
	/// raised.
	/// </summary>
	public abstract class WeakPropertyChangedNotifier : INotifyPropertyChanged
	{
		private readonly List<Subscription> m_oSubscriptions = new List<Subscription>();

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				if (value == null)
				{
					return;
				}
				lock (m_oSubscriptions)
				{
					m_oSubscriptions.Add(new Subscription(value));
				}
			}
			remove
			{
				if (value == null)
				{
					return;
				}
				lock (m_oSubscriptions)
				{
					// Removes only the first matching entry, so a handler added twice must be
					// removed twice, as with ordinary delegates.
					int iIndex = m_oSubscriptions.FindIndex(s => s.Matches(value));
					if (iIndex >= 0)
					{
						m_oSubscriptions.RemoveAt(iIndex);
					}
				}
			}
		}

		protected void RaisePropertyChanged(string pPropertyName)
		{
			List<Subscription> oSubscriptions;
			lock (m_oSubscriptions)
			{
				// Collected listeners leave the list only here, so it keeps their entries until
				// the event is next raised.
				m_oSubscriptions.RemoveAll(s => !s.IsAlive);
				oSubscriptions = new List<Subscription>(m_oSubscriptions);
			}
			PropertyChangedEventArgs oArgs = new PropertyChangedEventArgs(pPropertyName);
			foreach (Subscription oSubscription in oSubscriptions)
			{
				oSubscription.Invoke(this, oArgs);
			}
		}

		/// <summary>
		/// A handler held by a weak reference to its target (static handlers are held as they are).
		/// </summary>
		private class Subscription
		{
			private readonly WeakReference m_oTarget;
			private readonly MethodInfo m_oMethod;
			private readonly PropertyChangedEventHandler m_oStaticHandler;

			public Subscription(PropertyChangedEventHandler pHandler)
			{
				// A static handler has no instance to hold weakly, so the delegate is kept as it
				// is and its subscription stays alive.
				if (pHandler.Target == null)
				{
					m_oStaticHandler = pHandler;
				}
				else
				{
					m_oTarget = new WeakReference(pHandler.Target);
					m_oMethod = pHandler.Method;
				}
			}

			public bool IsAlive
			{
				get { return m_oStaticHandler != null || m_oTarget.IsAlive; }
			}

			public bool Matches(PropertyChangedEventHandler pHandler)
			{
				if (m_oStaticHandler != null)
				{
					return m_oStaticHandler == pHandler;
				}
				// Once the target is collected, Target is null and no handler can match this entry
				// any more.
				return m_oMethod == pHandler.Method && ReferenceEquals(m_oTarget.Target, pHandler.Target);
			}

			public void Invoke(object pSender, PropertyChangedEventArgs pArgs)
			{
				if (m_oStaticHandler != null)
				{
					m_oStaticHandler(pSender, pArgs);
					return;
				}
				// The target may be collected after pruning, so it is read once and checked before
				// the call.
				object oTarget = m_oTarget.Target;
				if (oTarget != null)
				{
					// Through reflection, an exception the handler throws arrives wrapped in a
					// TargetInvocationException.
					m_oMethod.Invoke(oTarget, new object[] { pSender, pArgs });
				}
			}
		}
	}
}
