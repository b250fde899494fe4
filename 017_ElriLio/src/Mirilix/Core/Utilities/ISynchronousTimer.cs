using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// A timer with a millisecond interval and a Tick event.
    /// </summary>
    public interface ISynchronousTimer
    {
        event EventHandler Tick;

        void Start();

        void Stop();

        int Interval { get; set; }

        object Tag { get; set; }

        bool Enabled { get; set; }
    }
}
