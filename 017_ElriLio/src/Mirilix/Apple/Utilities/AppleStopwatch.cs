/*
 * Implements IStopwatch by forwarding each call to a System.Diagnostics.Stopwatch made in the
 * constructor.
 */
using Mirilix.Core.Utilities;

using System.Diagnostics;

namespace Mirilix.Apple.Utilities
{
    public class AppleStopwatch : IStopwatch
    {
        private Stopwatch m_oStopwatch { get; set; }

        public AppleStopwatch()
        {
            m_oStopwatch = new Stopwatch();
        }

        public long ElapsedMilliseconds
        {
            get
            {
                return m_oStopwatch.ElapsedMilliseconds;
            }
        }

        public void Reset()
        {
            m_oStopwatch.Reset();
        }

        /// <summary>
        /// Restart zeroes the elapsed time and starts timing in one call; Reset stops and zeroes
        /// without starting.
        /// </summary>
        public void Restart()
        {
            m_oStopwatch.Restart();
        }

        public void Start()
        {
            m_oStopwatch.Start();
        }

        public void Stop()
        {
            m_oStopwatch.Stop();
        }
    }
}
