using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Runs work on the UI (main) thread: Invoke waits for it, BeginInvoke queues it and returns.
    /// </summary>
    public interface IMainThreadInvoker
    {
        object Invoke(Delegate pMethod, params object[] pArgs);

        void BeginInvoke(Delegate pMethod, params object[] pArgs);
    }
}
