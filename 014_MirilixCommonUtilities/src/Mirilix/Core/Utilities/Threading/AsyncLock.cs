using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
    /// <summary>
    /// A lock that can be awaited: LockAsync completes once the lock is held, and disposing what
    /// it gives releases it.
    /// </summary>
    public sealed class AsyncLock
    {
        private readonly SemaphoreSlim m_oSemaphore = new SemaphoreSlim(1, 1);

        public async Task<IDisposable> LockAsync()
        {
            await m_oSemaphore.WaitAsync().ConfigureAwait(false);
            return new Releaser(m_oSemaphore);
        }

        private sealed class Releaser : IDisposable
        {
            private SemaphoreSlim m_oSemaphore;

            internal Releaser(SemaphoreSlim pSemaphore)
            {
                m_oSemaphore = pSemaphore;
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref m_oSemaphore, null)?.Release();
            }
        }
    }
}
