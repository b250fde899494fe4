/*
 * Models for JSON replies. AuthorizationTokenResponse maps status and auth_token through
 * data-contract names.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Foundation;

namespace TelbeNix
{
	[DataContract(Name = "response", Namespace = "")]
	public class AuthorizationTokenResponse
	{
		public AuthorizationTokenResponse()
		{

		}

		[DataMember(Name = "status")]
		public string Status { get; set; }

		[DataMember(Name = "auth_token")]
		public string AuthToken { get; set; }
	}

    /// <summary>
    /// Box's error body. GetError checks Type for "error" before using Status and Message, and
    /// Preserve keeps these members through linking.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class BoxErrorModel
    {
        public BoxErrorModel()
        {
        }

        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("request_id")]
        public string RequestID { get; set; }
    }
}
