/*
 * Dispatches named events to handlers without keeping their targets alive. Each subscription
 * stores only a weak reference to the target plus the MethodInfo. Instance and static handlers go
 * in separate lists keyed by event name. InvokeEvent works on a snapshot, drops listeners whose
 * instance target has been collected, and calls the rest by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ElriLio.UIControls
{
    public sealed class WeakEventListener<T> where T : EventArgs
    {
        /// <summary>
        /// This is null once the target is collected. It is also always null for static handlers,
        /// whose delegate target is null.
        /// </summary>
        public object Target => _targetReference?.Target;
        public MethodInfo Callback { get; }

        private readonly WeakReference _targetReference;

        /// <summary>
        /// Only a weak reference is held, so subscribing does not keep the subscriber alive.
        /// </summary>
        public WeakEventListener(Delegate pHandler)
        {
            _targetReference = new WeakReference(pHandler.Target);
            Callback = pHandler.GetMethodInfo();
        }

        public void HandleEvent(object pSender, T pArgs)
        {
            // For a static method a null target is valid. For a collected instance target,
            // InvokeEvent removes the listener before this point.
            Callback.Invoke(Target, new object[] { pSender, pArgs });
        }
    }

    internal sealed class WeakEventManager
    {
        /// <summary>
        /// Instance handlers are kept apart from static ones because both can report a null Target.
        /// Only this list is pruned for collected targets.
        /// </summary>
        private readonly Dictionary<string, List<object>> _eventSubscriptions = new Dictionary<string, List<object>>();
        private readonly Dictionary<string, List<object>> _staticEventSubscriptions = new Dictionary<string, List<object>>();

        /// <summary>
        /// Instance listeners whose targets were collected still count until an InvokeEvent prunes
        /// them.
        /// </summary>
        public int SubscriptionCount(string pEventName)
        {
            _eventSubscriptions.TryGetValue(pEventName, out var eventHandlers);
            _staticEventSubscriptions.TryGetValue(pEventName, out var staticEventHandlers);

            return (eventHandlers?.Count ?? 0) + (staticEventHandlers?.Count ?? 0);
        }

        #region Subscriptions

        public void Subscribe<T>(string pEventName, Delegate pHandler) where T : EventArgs
        {
            // Both lists are created on first subscribe, so later indexing by this name in
            // Unsubscribe and InvokeEvent finds them.
            if (!_eventSubscriptions.ContainsKey(pEventName))
                _eventSubscriptions.Add(pEventName, new List<object>());

            if (!_staticEventSubscriptions.ContainsKey(pEventName))
                _staticEventSubscriptions.Add(pEventName, new List<object>());

            var eventListener = new WeakEventListener<T>(pHandler);

            if (pHandler.Target != null)
                _eventSubscriptions[pEventName].Add(eventListener);
            else
                _staticEventSubscriptions[pEventName].Add(eventListener);
        }

        public void Unsubscribe<T>(string pEventName, Delegate pHandler) where T : EventArgs
        {
            // Matching uses target identity and method, and only the first match is removed.
            // Subscribing the same handler twice therefore needs two Unsubscribe calls. An unknown
            // name yields an empty snapshot and does nothing.
            foreach (var listener in GetEventListenersForEvent<T>(pEventName))
                if (listener.Target == pHandler.Target && listener.Callback == pHandler.GetMethodInfo())
                {
                    if (_eventSubscriptions[pEventName].Contains(listener))
                        _eventSubscriptions[pEventName].Remove(listener);

                    else if (_staticEventSubscriptions[pEventName].Contains(listener))
                        _staticEventSubscriptions[pEventName].Remove(listener);

                    break;
                }
        }

        #endregion

        #region Events

        public void InvokeEvent<T>(string pEventName, object pSender, T pEventArgs) where T : EventArgs
        {
            // Looping over a snapshot lets the underlying list be changed during the loop. A
            // handler added meanwhile is not called this round.
            foreach (var listener in GetEventListenersForEvent<T>(pEventName))
            {
                // The Contains check separates collected instance listeners from static ones,
                // which also have a null Target.
                if (listener.Target == null && _eventSubscriptions[pEventName].Contains(listener))
                {
                    _eventSubscriptions[pEventName].Remove(listener);

                    continue;
                }

                listener.HandleEvent(pSender, pEventArgs);
            }
        }

        #endregion

        /// <summary>
        /// OfType keeps only listeners registered with the same T. Instance listeners come before
        /// static ones.
        /// </summary>
        private List<WeakEventListener<T>> GetEventListenersForEvent<T>(string pEventName) where T : EventArgs
        {
            _eventSubscriptions.TryGetValue(pEventName, out var eventHandlers);
            _staticEventSubscriptions.TryGetValue(pEventName, out var staticEventHandlers);

            var eventListeners = new List<WeakEventListener<T>>();

            if (eventHandlers != null)
                eventListeners.AddRange(eventHandlers.OfType<WeakEventListener<T>>());

            if (staticEventHandlers != null)
                eventListeners.AddRange(staticEventHandlers.OfType<WeakEventListener<T>>());

            return eventListeners;
        }
    }
}
