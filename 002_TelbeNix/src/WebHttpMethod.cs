/*
 * HTTP method names kept as constants, including the WebDAV verb PROPFIND, so they can serve as
 * default parameter values.
 */
namespace TelbeNix
{
    public static class WebHttpMethod
    {
        public const string
            Get = "GET",
            Post = "POST",
            Put = "PUT",
            PROPFIND = "PROPFIND",
            Options = "OPTIONS",
            Delete = "DELETE";
    }
}
