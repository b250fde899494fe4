/*
 * Abstracts sending a request for a typed ApiResponse, letting callers swap the sender.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Mirilix.Api.Client
{
    public interface IHttpRequestSender
    {
        Task<ApiResponse<T>> SendAsync<T>(string bearerToken, string method, string requestUri,
            object content = null);
    }
}
