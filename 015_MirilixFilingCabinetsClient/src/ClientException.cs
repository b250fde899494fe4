/*
 * Exception that carries the message plus either a client status code or a string error code, and
 * each constructor sets at most one of the two.
 */
using System;

namespace Mirilix.FilingCabinets.Client
{
    public class ClientException : Exception
    {
        public ClientException(ClientStatusCode statusCode, string message, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        public ClientException(string errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }


        public ClientException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ClientException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Left at the enum's default value by every constructor except the first.
        /// </summary>
        public ClientStatusCode StatusCode { get; set; }

        public string ErrorCode { get; set; }
    }
}
