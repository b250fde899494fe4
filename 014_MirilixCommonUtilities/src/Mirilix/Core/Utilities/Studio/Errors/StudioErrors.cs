using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Studio.Errors
{
    public static class StudioErrors
    {
        /// <summary>
        /// True when the failure (or one inside it) is the server not being reached at all: no
        /// connection, no name resolution, or no reply in time; a reply with an error status is not.
        /// </summary>
        public static bool StudioIsUnreachable(Exception pException)
        {
            for (var e = pException; e != null; e = e.InnerException)
            {
                if (e is SocketException || e is TimeoutException || e is TaskCanceledException)
                {
                    return true;
                }

                var web = e as WebException;
                if (web != null && web.Response == null)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// The studio server could not be reached; the cause is the inner exception.
    /// </summary>
    public class StudioUnreachableException : Exception
    {
        public StudioUnreachableException(Exception pInnerException)
            : base("The studio server could not be reached.", pInnerException)
        {
        }
    }
}
