/*
 * Two exception types that only carry a message, which they pass straight to the base Exception,
 * so callers can throw and catch them by type.
 */
using System;

namespace Mirilix.Core
{
    public class FileNotSyncedException : Exception
    {
        public FileNotSyncedException(string pMessage)
            : base(pMessage)
        {
        }
    }

    public class BrokenLinkException : Exception
    {
        public BrokenLinkException(string pMessage)
            : base(pMessage)
        {
        }
    }
}
