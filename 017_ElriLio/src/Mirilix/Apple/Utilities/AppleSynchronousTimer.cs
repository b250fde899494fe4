/*
 * Wraps System.Timers.Timer behind ISynchronousTimer. Start, Stop, Interval, Enabled and Dispose
 * pass straight through to it, and Tag holds caller data.
 */
using System;
using System.Timers;
using Mirilix.Core.Utilities;

namespace Mirilix.Apple.Utilities
{
    public class AppleSynchronousTimer : ISynchronousTimer, IDisposable
    {
        Timer m_oTimer;

        public AppleSynchronousTimer()
        {
            m_oTimer = new Timer();
        }

        public event EventHandler Tick;

        public void Start()
        {
            m_oTimer.Start();
        }

        public void Stop()
        {
            m_oTimer.Stop();
        }

        public int Interval
        {
            // The timer keeps Interval as a double in milliseconds, and reading it truncates to
            // int; System.Timers.Timer rejects values of zero or less.
            get { return (int)m_oTimer.Interval; }
            set { m_oTimer.Interval = value; }
        }

        public object Tag { get; set; }

        public bool Enabled
        {
            // Setting Enabled to true is the same as Start, and setting it to false is the same as
            // Stop.
            get { return m_oTimer.Enabled; }
            set { m_oTimer.Enabled = value; }
        }

        public void Dispose()
        {
            m_oTimer.Dispose();
        }
    }
}
