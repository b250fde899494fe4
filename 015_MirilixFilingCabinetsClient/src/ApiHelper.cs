/*
 * Maps an HTTP status code to the client's own status enum by its numeric value.
 */
using System;
using System.Net;

namespace Mirilix.FilingCabinets.Client
{
    internal static class ApiHelper
    {
        internal static ClientStatusCode ConvertToStatus(this HttpStatusCode statusCode)
        {
            // Codes with no matching enum member fall back to BadRequest.
            if (!(Enum.IsDefined(typeof(ClientStatusCode), (int) statusCode)))
            {
                return ClientStatusCode.BadRequest;
            }
            return (ClientStatusCode)statusCode;
        }
    }
}
