/*
 * Wraps a Foundation NSDistributedLock backed by a file under the temp folder, so other processes
 * using the same key see the lock. BBMutexMacFactory hands out one instance per key, and
 * ReleaseMutex removes the instance from that factory. Every wait method makes non-blocking
 * attempts through TryLock. TryLock also counts the lock as acquired when this process already
 * holds it, so threads of one process share ownership.
 */
using System;
using System.Diagnostics;
using System.IO;
using Mirilix.Core.Utilities;
using Foundation;

namespace ElriLio.Utilities
{
    public class BBMutexMac : IBBMutex
    {
        readonly NSDistributedLock _distributedLock;
        /// <summary>
        /// Full path of the lock file, built from the temp folder and the key.
        /// </summary>
        readonly string MUTEX_KEY_PATH;
        /// <summary>
        /// Holds the id of the process that last acquired the lock through this instance, or
        /// NULL_PROCESS.
        /// </summary>
        private int _currentHoldingProcess;

        readonly int NULL_PROCESS = -1;
        /// <summary>
        /// NSDate's reference date; a lock date equal to it is read as no lock.
        /// </summary>
        readonly NSDate NULL_DATE_EQUIVALENT = (NSDate)DateTime.SpecifyKind(DateTime.Parse("2001-01-01"), DateTimeKind.Utc);

        internal BBMutexMac(string mutexKey)
        {
            MUTEX_KEY_PATH = Path.Combine(Path.GetTempPath(), mutexKey);
            _distributedLock = NSDistributedLock.FromPath(MUTEX_KEY_PATH);
            _currentHoldingProcess = NULL_PROCESS;
        }

        public int CurrentHoldingProcess
        {
            get
            {
                return _currentHoldingProcess;
            }
        }

        public string MutexLockLocation
        {
            get
            {
                return MUTEX_KEY_PATH;
            }
        }

        public bool IsLocked
        {
            get
            {
                return LockDate.HasValue;
            }
        }

        public DateTime? LockDate
        {
            get
            {
                var nsDate = _distributedLock.LockDate;
                // A null date and the reference date both mean the lock is not held.
                if (nsDate == null || nsDate == NULL_DATE_EQUIVALENT)
                {
                    return null;
                }

                // Converts to DateTime with the kind reset to Unspecified.
                return DateTime.SpecifyKind((DateTime)nsDate, DateTimeKind.Unspecified);
            }
        }

        public bool WaitOne()
        {
            // Returns at once after a single attempt and does not block.
            return TryLock();
        }

        public bool WaitOneIgnoreExitState()
        {
            return TryLock();
        }

        public MutexState WaitOneTimed(int timeoutMilliseconds, int abandonRetryCount = 3)
        {
            // Passes on to InternalWait, which repeats TryLock up to abandonRetryCount times.
            return InternalWait(timeoutMilliseconds, abandonRetryCount);
        }

        public void ReleaseMutex()
        {
            // Unlocks, clears the holder, and then drops the instance from the factory, so a later
            // GetBBMutex for the key builds a new one.
            _distributedLock.Unlock();
            _currentHoldingProcess = NULL_PROCESS;
            BBMutexMacFactory.RemoveMutex(MutexLockLocation);
        }

        /// <summary>
        /// Attempts to acquire the lock.
        /// Returns true if acquiring the lock does not throw an error.
        /// </summary>
        /// <returns>
        /// True if lock is acquired, false or exception thrown otherwise.
        /// </returns>
        bool TryLock()
        {
            bool tryLockSuccess = false;

            try
            {
                // Foundation's TryLock returns false at once when another holder has the lock.
                tryLockSuccess = _distributedLock.TryLock();
                if (tryLockSuccess)
                {
                    _currentHoldingProcess = Process.GetCurrentProcess().Id;
                }
            }

            catch (UnauthorizedAccessException)
            { }

            finally
            {
                //We hold the same key for each thread in a process, so our Try lock will fail when we are already waiting for lock release on another thread.
                //So let's just say we got the lock if we are holding it.
                if (!tryLockSuccess && Process.GetCurrentProcess().Id == _currentHoldingProcess)
                {
                    tryLockSuccess = true;
                }
            }
            return tryLockSuccess;
        }

        MutexState InternalWait(int timeoutMilliseconds = -1, int retryCount = 3)
        {
            MutexState state = MutexState.Invalid;
            try
            {
                // Retries back to back with no delay; with retryCount 3 it makes at most three
                // attempts and returns Wait if all fail, and a retryCount of zero or less returns
                // Invalid without trying.
                while (state != MutexState.Success && retryCount > 0)
                {
                    bool isLocked = TryLock();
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
