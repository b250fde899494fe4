using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// How a timed wait on an IBBMutex ended.
    /// </summary>
    public enum MutexState
    {
        Success,
        Wait,
        Invalid,
        Error
    }
}
