/*
 * Keeps one BBMutexMac per key in a static dictionary, so repeated requests for a key share one
 * instance. The exit handler releases every stored mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElriLio.Utilities
{
    public static class BBMutexMacFactory
    {
        /// <summary>
        /// Keyed by the string passed to GetBBMutex.
        /// </summary>
        static Dictionary<string, BBMutexMac> _activeMutexes = new Dictionary<string, BBMutexMac>();

        public static Action<object, EventArgs> ApplicationExitHandler
        {
            get
            {
                // Each read of the property builds a new delegate whose signature fits an exit
                // event.
                return (object sender, EventArgs args) =>
                {
                    ReleaseAllMutexes();
                };
            }
        }

        public static BBMutexMac GetBBMutex(string pMutexPath)
        {
            if (_activeMutexes.ContainsKey(pMutexPath))
            {
                return _activeMutexes[pMutexPath];
            }

            var result = new BBMutexMac(pMutexPath);
            _activeMutexes.Add(pMutexPath, result);
            return result;
        }

        internal static void RemoveMutex(string pMutexPath)
        {
            if (_activeMutexes.ContainsKey(pMutexPath))
            {
                _activeMutexes.Remove(pMutexPath);
            }
        }

        public static void ReleaseAllMutexes()
        {
            // Iterates over a copy because the loop removes entries, and ReleaseMutex also calls
            // RemoveMutex.
            foreach (var mutex in _activeMutexes.ToList())
            {
                mutex.Value.ReleaseMutex();
                _activeMutexes.Remove(mutex.Key);
            }
        }
    }
}
