/*
 * Locks a private object with Monitor, offering the same IBBMutex surface as BBMutexMac but with
 * no effect on other processes. Monitor ownership belongs to a thread, so IsLocked and
 * ReleaseMutex act only for the thread that entered.
 */
using System;
using System.Threading;
using Mirilix.Core.Utilities;

namespace ElriLio.Utilities
{
    public class BBMutexMacNoCrossProcessLock : IBBMutex
    {
        readonly object _lockObject;
        readonly string _mutexKey;

        public BBMutexMacNoCrossProcessLock(string mutexKey)
        {
            _mutexKey = mutexKey;
            _lockObject = new object();
        }
        
        public bool IsLocked
        {
            get
            {
                // True only when the calling thread holds the lock; a hold by another thread reads
                // as false.
                return Monitor.IsEntered(_lockObject);
            }
        }

        public bool WaitOne()
        {
            // Makes a non-blocking attempt; Monitor is reentrant, so the same thread succeeds
            // again and must exit once for each success.
            return Monitor.TryEnter(_lockObject);
        }

        public bool WaitOneIgnoreExitState()
        {
            return Monitor.TryEnter(_lockObject);
        }

        public MutexState WaitOneTimed(int timeoutMilliseconds, int abandonRetryCount = 3)
        {
            return this.InternalWait(timeoutMilliseconds, abandonRetryCount);
        }
        
        public void ReleaseMutex()
        {
            // Skips Exit when the calling thread does not hold the lock, which would otherwise
            // throw SynchronizationLockException.
            if (Monitor.IsEntered(_lockObject))
            {
                Monitor.Exit(_lockObject);
            }
        }

        MutexState InternalWait(int timeoutMilliseconds = -1, int retryCount = 3)
        {
            MutexState state = MutexState.Invalid;
            try
            {
                while (state != MutexState.Success && retryCount > 0)
                {
                    // Each attempt waits up to the timeout, and -1 waits without limit; with a
                    // timeout of 500 and retryCount 3, failure returns Wait after about 1.5
                    // seconds.
                    bool isLocked = Monitor.TryEnter(_lockObject, timeoutMilliseconds);
                    if (isLocked)
                    {
                        state = MutexState.Success;
                    }
                    else
                    {
                        state = MutexState.Wait;
                        retryCount--;
                    }
                }
            }
            catch (Exception)
            {
                state = MutexState.Error;
            }
            return state;
        }
    }
}
