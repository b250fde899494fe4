/*
 * Implements the same posting contract on HttpClient. Strings become UTF-8 bytes, are gzipped when
 * requested, and are posted with a content type matching the compression; every call blocks on its
 * result. WebPostContentReturnResponse decides which status codes count as delivered and throws
 * WebPostFailed for the rest. TestPing uses it without content to send a GET and collect the
 * headers.
 */
using System;
using System.Net.Http;
using System.Linq;
using System.Collections.Generic;
using Xamarin.InsightsCore.States;
using System.Net.Http.Headers;
using System.Net;
using System.IO;

namespace Xamarin.InsightsCore
{
	class WebPoster45: IWebPoster
	{
		#region IWebPoster implementation

		public void WebPostBlob(string host, string apiKey, ApiBlob blob)
		{
			WebPostString (host + blob.GetApiPath (apiKey), blob.DataString, CompressionType.GZip);
		}

		/// <summary>
		/// Defaults to None, so a call that gives no type is labelled as JSON.
		/// </summary>
		public void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType = CompressionType.None)
		{
			var content = GetHttpContent(data, compressionType);
			// Reading the body and waiting makes the call return only after the whole response has
			// arrived.
			WebPostContentReturnResponse (endpoint, content)
				.Content.ReadAsStringAsync ().Wait();
		}

		public void WebPostString(string endpoint, string json, CompressionType compressionType = CompressionType.GZip)
		{
			var data = System.Text.Encoding.UTF8.GetBytes (json);
			// WebPostBytes only labels its body, so a string to be sent gzipped is compressed here.
			if (compressionType == CompressionType.GZip) {
				using (var compressed = new MemoryStream ()) {
					IOWriter.WriteByteArrayToStream (compressed, data, CompressionType.GZip);
					data = compressed.ToArray ();
				}
			}
			WebPostBytes (endpoint, data, compressionType);
		}

		public System.Collections.Generic.IDictionary<string, string> TestPing (string host)
		{
			try {
			    var response = WebPostContentReturnResponse(string.Format("{0}/{1}", host, "ping"));
				var headers = new Dictionary<string, string>();
				foreach (var header in response.Headers)
					headers[header.Key] = header.Value.Aggregate((current,next) => current+next);
				return headers;
			} catch (Exception e) {
				Device.PlatformServices.LogDebug(e.Message);
				Device.PlatformServices.LogDebug(e.ToString());
				return new Dictionary<string, string>();
			}
		}

		#endregion

		private static HttpResponseMessage WebPostContentReturnResponse(string endpoint, HttpContent content = null)
		{
			HttpResponseMessage response;

			var httpClient = new HttpClient();
			if(content != null)
				response =  httpClient.PostAsync(endpoint, content).Result;
			else
				response =  httpClient.GetAsync(endpoint).Result;
			
			// 401 and 403 are logged but returned like a success, as is 404. Only other statuses
			// throw, and WebPostBytes callers see that as an exception.
			switch (response.StatusCode)
			{
			case HttpStatusCode.Unauthorized:
			case HttpStatusCode.Forbidden:
				Device.PlatformServices.LogDebug("got bad status code: " + response.StatusCode);
				return response;
			case HttpStatusCode.OK:
			case HttpStatusCode.Accepted:
			case HttpStatusCode.NotFound: //network is fine, API might not be
				return response;
			default:
				throw new WebPostFailed(response.ToString ());
			}
		}


		static HttpContent GetHttpContent(byte[] data, CompressionType compressionType)
		{
			var content = new ByteArrayContent (data);
			switch (compressionType)
			{
			case CompressionType.None:
				content.Headers.ContentType = new MediaTypeHeaderValue ("application/json");
				break;
			case CompressionType.GZip:
				content.Headers.ContentType = new MediaTypeHeaderValue ("application/x-gzip");
				break;
			// Any other compression value throws before a request is made.
			default:
				throw new Exception("Unknown compressionType: " + compressionType);
			}
			return content;
		}
	}
}
