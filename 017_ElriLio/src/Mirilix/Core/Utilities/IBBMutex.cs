using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// A named lock; WaitOneTimed tells how the wait ended.
    /// </summary>
    public interface IBBMutex
    {
        bool IsLocked { get; }

        bool WaitOne();

        bool WaitOneIgnoreExitState();

        MutexState WaitOneTimed(int timeoutMilliseconds, int abandonRetryCount = 3);

        void ReleaseMutex();
    }
}
