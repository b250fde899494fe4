/*
 * Decides whether network communication should happen by combining a manual switch, the result of
 * a ping through an IWebPoster, a force flag and a coarse network state. Every field is static, so
 * all instances share one state, and the first non-null poster passed in is kept for later ones.
 * Only TestCommunication updates the ping result, and it fires MessageBus events afterwards.
 * IsActive therefore stays false until a ping response contains X-Pong.
 */
using System;
using System.Collections.Generic;

namespace Xamarin.InsightsCore
{
    internal class NetworkAvailability: INetworkAvailability
    {
        static object lockObj = new object();
        static bool isActiveOverride = false;
        static volatile object clientPosterLock = new object();
        static IWebPoster clientPoster = null;
        private static volatile States.FuzzyNetworkState networkState = States.FuzzyNetworkState.Unlimited;
        static volatile bool forceCommunication;
        static volatile bool testCommunicationResult = false;
        static volatile int lastCommunicationTime = 0;
        public NetworkAvailability(IWebPoster clientPoster)
        {
            lock (lockObj)
            {
                ClientPoster = clientPoster;
                // testInt parses back to 0, so this only raises a negative LastCommunicationTime
                // to 0.
                int testInt = 0;
                int.TryParse(testInt.ToString(), out testInt);
                if (LastCommunicationTime < testInt)
                {
                    LastCommunicationTime = testInt;
                }
            }
        }

        public States.FuzzyNetworkState NetworkState
        {
            get
            {
                return networkState;
            }
            set
            {
                networkState = value;
            }
        }
        public bool ForceCommunication
        {
            get
            {
                return forceCommunication;
            }
            set
            {
                forceCommunication = value;
            }
        }
        public int LastCommunicationTime
        {
            get
            {
                return lastCommunicationTime;
            }
            set
            {
                lock (lockObj)
                {
                    lastCommunicationTime = value;
                }
            }
        }

        public bool IsActive
        {
            get
            {
                lock (lockObj)
                {
                    // The checks run in a fixed order: the manual override comes first, then a
                    // failed or missing ping, then the force flag, and last the network state,
                    // where both Unlimited and Limited count as active.
                    if (isActiveOverride) return false;
                    if (!testCommunicationResult) return false;
                    if (ForceCommunication) return true;
                    switch (NetworkState)
                    {
                        case Xamarin.InsightsCore.States.FuzzyNetworkState.Unlimited:
                        case Xamarin.InsightsCore.States.FuzzyNetworkState.Limited:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            set
            {
                // Setting true only clears the manual override; it does not force communication,
                // because the other checks still apply.
                isActiveOverride = !value;
            }
        }

        public string IsActiveReason
        {
            // Follows the same order of checks as IsActive, so the reason matches the result, but
            // reads the fields without taking lockObj.
            get
            {
                if (isActiveOverride)
                {
                    return "Network state is disabled manually";
                }

                if (!testCommunicationResult)
                {
                    return "Network state is disabled. Can not ping webapi";
                }

                if (ForceCommunication)
                {
                    return "Network state is force enabled";
                }

                switch (NetworkState)
                {
                    case Xamarin.InsightsCore.States.FuzzyNetworkState.Unlimited:
                        return "Network state is enabled.";
                    case Xamarin.InsightsCore.States.FuzzyNetworkState.Limited:
                        return "Network state is enabled: on cellular networking.";
                    default:
                        return "Network state is disabled: " + NetworkState;
                }
            }
        }
        static IWebPoster ClientPoster
        {
            get
            {
                return clientPoster;
            }
            set
            {
                // Only the first non-null value is kept and later assignments are ignored; the
                // check is repeated under clientPosterLock for concurrent first calls.
                if (clientPoster != null) return;

                lock (clientPosterLock)
                {
                    if (clientPoster == null)
                    {
                        clientPoster = value;
                    }
                }
            }
        }

        public bool TestCommunication(string apiHost)
        {
            // If another thread holds lockObj, for example during its own ping, this call waits
            // for the lock and returns the current IsActive instead of pinging again.
            if (System.Threading.Monitor.TryEnter(lockObj))
            {
                Exception exc = null;
                IDictionary<string, string> pingResult = null;
                try
                {

                pingResult = ClientPoster.TestPing(apiHost);
                    // The ping counts as successful only when the response contains an X-Pong key.
                    testCommunicationResult = pingResult.ContainsKey("X-Pong");
                    

                }
                catch (Exception ex)
                {
                    exc = ex;
                }
                finally {
                    // The lock is released before any ping exception is rethrown and before the
                    // MessageBus events run, so listeners never execute while holding lockObj.
                    System.Threading.Monitor.Exit(lockObj);
                    if (exc != null) throw exc;
                }

                // send device info if requested
                if (pingResult != null && pingResult.ContainsKey("X-Request-DeviceInfo"))
                { MessageBus.FireEvent(MessageBusEvent.SendDeviceInfo); }

                // start the networking engine back up
                if (IsActive)
                { MessageBus.FireEvent(MessageBusEvent.NetworkActive); }
                return IsActive;
            }
            else
            {
                lock (lockObj) { return IsActive; }
            }
        }
    }
}
