/*
 * Wraps an error from the legacy Studio server with its integer code in ErrorCode. Constructors
 * that take a code but no message get their message from CErrorCodes.Lookup. Those given no code
 * set ErrorCode to -1.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Mirilix.Studio.Client.Utilities
{
    /// <summary>
    /// Represents an error reported by the legacy Studio server, carrying the server's error code
    /// (-1 when no code is known).
    /// </summary>
    #pragma warning disable 1591
    public class LegacyStudioException : Exception
    {
        public LegacyStudioException()
        {
            this.ErrorCode = -1;
        }

        public LegacyStudioException(int errorCode)
            : base (CErrorCodes.Lookup(errorCode))
        {
            this.ErrorCode = errorCode;
        }

        public LegacyStudioException(string message)
            : base(message)
        {
            this.ErrorCode = -1;
        }

        public LegacyStudioException(int errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Nothing is read from info here, so a deserialized instance keeps ErrorCode at the int
        /// default of 0, not -1.
        /// </summary>
        [SecuritySafeCritical]
        protected LegacyStudioException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public LegacyStudioException(int errorCode, Exception innerException)
            : base (CErrorCodes.Lookup(errorCode), innerException)
        {
            this.ErrorCode = errorCode;
        }

        public LegacyStudioException(string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = -1;
        }

        public LegacyStudioException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// The setter is private, so the code is fixed once a constructor has run.
        /// </summary>
        public int ErrorCode { get; private set; }
    }
    #pragma warning restore 1591
}
