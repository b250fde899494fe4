/*
 * Holds process-wide sets of listeners keyed by event and calls them synchronously when that event
 * is fired.
 */
using System.Collections.Generic;

namespace Xamarin.InsightsCore
{
    internal static class MessageBus
    {
        public delegate void Listener(MessageBusEvent eventName, object extraData);
        static Dictionary<MessageBusEvent, HashSet<Listener>> eventStorage;

        public static void AddListener(MessageBusEvent eventName, Listener listener)
        {
            // The table is created on first registration, and a HashSet stops an equal delegate
            // from being registered twice for one event.
            if (eventStorage == null)
            { eventStorage = new Dictionary<MessageBusEvent, HashSet<Listener>>(); }

            if (!eventStorage.ContainsKey(eventName))
            { eventStorage[eventName] = new HashSet<Listener>(); }

            eventStorage[eventName].Add(listener);
        }

        public static void FireEvent(MessageBusEvent eventName, object extraData)
        {
            // Firing an event that has no registered listeners does nothing.
            if (eventStorage == null || !eventStorage.ContainsKey(eventName))
            { return; }
            foreach (var item in eventStorage[eventName])
            {
                item(eventName, extraData);
            }
        }

        public static void FireEvent(MessageBusEvent eventName)
        {
            FireEvent(eventName, null);
        }
    }
}
