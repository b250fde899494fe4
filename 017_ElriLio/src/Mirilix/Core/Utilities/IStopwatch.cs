/*
 * Declares a platform stopwatch that is started, stopped, reset or restarted and reports elapsed
 * milliseconds as a long.
 */
using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Measures elapsed time.
    /// </summary>
    public interface IStopwatch
    {
        long ElapsedMilliseconds { get; }

        void Reset();

        void Restart();

        void Start();

        void Stop();
    }
}
