using System;
using System.Net;
using System.Net.Http;

namespace Mirilix.FilingCabinets.Client.Responses
{
    /// <summary>
    /// The model class to wrap the response from the http request.
    /// </summary>
    /// <typeparam name="T">Type of content of the response message.</typeparam>
    public class FilingCabinetResponseMessage<T>
    {
        #region Public properties
        /// <summary>
        /// Gets a value indicating whether IsSuccessStatusCode
        /// </summary>
        public bool IsSuccessStatusCode
        {
            // Derived from StatusCode; there is no setter, so it cannot get out of step with the
            // code.
            get
            {
                // Any status from 200 to 299 counts as success, so 204 with empty content is a
                // success too.
                return (int)StatusCode >= (int)HttpStatusCode.OK
                    && (int)StatusCode <= 299;
            }
        }

        /// <summary>
        /// Gets or sets the httpStatusCode of response.
        /// </summary>
        public ClientStatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets httpError object. This is valid only when the http request fails.
        /// Otherwise this would be null.
        /// </summary>
        public HttpError HttpError { get; set; }

        /// <summary>
        /// Gets or sets the content of the response message. 
        /// This is valid only when the http request succeeds.
        /// Otherwise this would be null.
        /// </summary>
        public T Content { get; set; }

        /// <summary>
        /// Gets or sets the response message.
        /// </summary>
        public HttpResponseMessage HttpResponseMessage { get; set; }
        #endregion

        /// <summary>
        /// Wraps a reply through WebApi's ProviderResponseMessage: the content read as T on
        /// success, the HttpError otherwise.
        /// </summary>
        public static async System.Threading.Tasks.Task<FilingCabinetResponseMessage<T>> CreateAsync(HttpResponseMessage response)
        {
            return WebApi.WebApi.ProviderResponseMessage<T>(response, await response.Content.ReadAsStringAsync());
        }
    }
}
