/*
 * Names the HTTP method strings that SendAsync's method argument takes, as constants.
 */
namespace Mirilix.Api.Client
{
    public class HttpVerb 
    {
        public const string GET = "GET";
        public const string POST = "POST";
        public const string DELETE = "DELETE";
        public const string PATCH = "PATCH";
        public const string PUT = "PUT";
    }
}
