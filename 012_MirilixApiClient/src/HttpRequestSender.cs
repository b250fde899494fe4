/*
 * Sends JSON requests through an HttpClient and wraps each reply in an ApiResponse<T>. SendAsync
 * builds a per-call message with optional authorization and language headers, serializes any body
 * with Json.NET, and times the send. It then hands the response to CreateApiResponse, which reads
 * the body once and parses it both as T and as a loose dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Mirilix.Api.Client
{
    public class HttpRequestSender : IHttpRequestSender
    {
        private readonly HttpClient _client;

        public HttpRequestSender(HttpClient client)
        {
            _client = client;
        }

        public HttpRequestSender(Uri baseAddress, IWebProxy proxy)
        {
            // With a null proxy, UseProxy is false, so the system default proxy is not used
            // either.
            _client = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = proxy != null })
            {
                BaseAddress = baseAddress
            };
        }

        public async Task<ApiResponse<T>> SendAsync<T>(string bearerToken, string method, string requestUri,
            object content = null)
        {
            // The token and language go on this call's own message, not on the shared client's
            // default headers, so concurrent calls on one sender do not meet there.
            var message = new HttpRequestMessage(new HttpMethod(method), requestUri);

            if (!string.IsNullOrEmpty(bearerToken))
            {
                // The value goes in as given, so the caller supplies any scheme, such as "Bearer
                // abc".
                message.Headers.Add("Authorization", bearerToken);
            }

            message.Headers.TryAddWithoutValidation("Accept-Language", 
                CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            string requestContentAsString = null;
            if (content != null)
            {
                requestContentAsString = JsonConvert.SerializeObject(content);

                message.Content = new StringContent(requestContentAsString, Encoding.UTF8, "application/json");
            }

            var requestStart = DateTimeOffset.UtcNow;

            // Only this await is timed. A non-success status does not throw here and still yields
            // an ApiResponse.
            var httpResponse = await _client.SendAsync(message);

            var requestEnd = DateTimeOffset.UtcNow;

            return await CreateApiResponse<T>(httpResponse, requestContentAsString,
                requestStart, requestEnd);
        }

        public static async Task<ApiResponse<T>> CreateApiResponse<T>(HttpResponseMessage response,
            string requestContentAsString,
            DateTimeOffset start, DateTimeOffset end)
        {
            var apiResponse = new ApiResponse<T>(response);
            var responseString = apiResponse.ResponseContentAsString = await response.Content.ReadAsStringAsync();
            apiResponse.RequestContentAsString = requestContentAsString;
            apiResponse.Start = start;
            apiResponse.End = end;

            try
            {
                // A body that does not fit T leaves Content at its default instead of failing the
                // call, e.g. null for a reference type.
                apiResponse.Content = JsonConvert.DeserializeObject<T>(responseString);
            }
            catch
            {
                apiResponse.Content = default(T);
            }

            try
            {
                // Parsed apart from T so Error, Message and ModelState stay readable when T does
                // not match; a non-object body such as a JSON array leaves this null.
                apiResponse.ResponseDictionary =
                    JsonConvert.DeserializeObject<Dictionary<string, object>>(responseString);
            }
            catch
            {
                //Response content isn't a dictionary object and will throw an exception
            }

            return apiResponse;
        }
    }
}
