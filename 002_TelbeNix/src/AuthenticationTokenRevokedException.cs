/*
 * Exception type that hands a numeric code and message to the CloudConnectorException base
 * constructor.
 */
namespace TelbeNix
{
    public class AuthenticationTokenRevokedException : CloudConnectorException
    {
        public AuthenticationTokenRevokedException(
          int pCode, 
          string pMessage) : base (pCode, pMessage)
        {
        }

        /// <summary>
        /// Callers without a code get -1 by chaining to the two-argument constructor.
        /// </summary>
        public AuthenticationTokenRevokedException(
          string pMessage) : this(-1, pMessage)
        {
        }
    }
}
