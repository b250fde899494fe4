using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace Mirilix.Api.Client
{
    public partial class ApiResponse<T>
    {
        public ApiResponse(HttpResponseMessage response)
        {
            HttpResponseMessage = response;
        }

        //readoonly allows us to populate a response that went throug a service http pipeline separate from
        //the actual request client. I know "using" better but for more complex apps it means being able to consolidate
        //and move pipeline processing into another service in the chain
        public HttpResponseMessage HttpResponseMessage { get; }

        /// <summary>
        /// Reads straight through to the wrapped message, so a null response passed to the
        /// constructor fails here and in IsSuccessful rather than at construction.
        /// </summary>
        public HttpStatusCode StatusCode => HttpResponseMessage.StatusCode;

        public bool IsSuccessful => HttpResponseMessage.IsSuccessStatusCode;

        public T Content { get; set; }

        public Dictionary<string, object> ResponseDictionary { get; internal set; }

        public string ResponseContentAsString { get; internal set; }

        public string RequestContentAsString { get; internal set; }

        public DateTimeOffset Start { get; internal set; }

        public DateTimeOffset End { get; internal set; }

        /// <summary>
        /// Error, Message and ModelState all read from ResponseDictionary, which stays unset when
        /// the body is not a JSON object.
        /// </summary>
        public string Error => this.GetValueFromResponseDictionary<string>("error");

        public string Message => this.GetValueFromResponseDictionary<string>("message");

        public Dictionary<string, List<string>> ModelState => this.GetValueFromResponseDictionary<Dictionary<string, List<string>>>("modelState");
    }
}
