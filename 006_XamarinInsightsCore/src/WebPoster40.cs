/*
 * Posts data to HTTP endpoints with WebRequest, wrapping the begin/end asynchronous calls in tasks
 * and then blocking until the response arrives. Strings become UTF-8 bytes and are gzipped when
 * that is requested and supported, while the byte path only sets a matching content type. TestPing
 * issues a GET to the host's ping path and returns the response headers, or an empty dictionary on
 * web errors.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;
using System.Collections.Generic;
#pragma warning disable 1591

namespace Xamarin.InsightsCore
{
	class WebPoster40: IWebPoster
	{
		#region IWebPoster implementation
		#pragma warning disable 1591
		public void WebPostBlob (string host, string apiKey, ApiBlob blob)
		{
			WebPostString (host + blob.GetApiPath (apiKey), blob.DataString, CompressionType.GZip);
		}

		static Task<WebResponse> Submit(WebRequest request, byte[] data)
		{
			// Runs on a task so the body write and the response wait happen off the caller's
			// thread; callers still wait on it.
			return Task.Factory.StartNew <WebResponse>(() =>
			{
				// An empty body, as with the ping GET, skips opening the request stream.
				if (data.Length > 0)
				{
					Task.Factory.FromAsync (request.BeginGetRequestStream, result => 
						{
							using(var requestStreamStreamWriter = request.EndGetRequestStream(result))
							    IOWriter.WriteByteArrayToStream (requestStreamStreamWriter, data, CompressionType.None);   
						}, TaskCreationOptions.None).Wait();
				}
				var responseTask = Task.Factory.FromAsync(request.BeginGetResponse,
				                                          response => request.EndGetResponse (response),
				                                          TaskCreationOptions.None);
				responseTask.Wait ();
				return responseTask.Result;
			});
		}

		WebRequest CreateWebRequest(string endpoint, CompressionType compressionType)
		{
			var encodedRequest = WebRequest.Create (endpoint) as HttpWebRequest;
			encodedRequest.Method = "POST";

			// Falls back to the JSON type when compression is unsupported; WebPostString makes the
			// same check, so the label matches the bytes.
			if(!Device.PlatformServices.IsCompressedStreamSupported())
				compressionType = CompressionType.None;
			
			// Any other compression value leaves ContentType unset.
			switch (compressionType) {
			case CompressionType.None:
				encodedRequest.ContentType = "application/json";
				break;
			case CompressionType.GZip:
				encodedRequest.ContentType = "application/x-gzip";
				break;
			
			}
			return encodedRequest;
		}

		public void WebPostString(string endpoint, string json, CompressionType compressionType = CompressionType.GZip)
		{
			var data = System.Text.Encoding.UTF8.GetBytes (json);
			// WebPostBytes only labels its body, so a string to be sent gzipped is compressed here.
			if (compressionType == CompressionType.GZip && Device.PlatformServices.IsCompressedStreamSupported ()) {
				using (var compressed = new MemoryStream ()) {
					IOWriter.WriteByteArrayToStream (compressed, data, CompressionType.GZip);
					data = compressed.ToArray ();
				}
			}
			WebPostBytes (endpoint, data, compressionType);
		}

		public void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType = CompressionType.GZip)
		{
			var encodedRequest = CreateWebRequest (endpoint, compressionType);
			var responseTask = Submit(encodedRequest, data);
			responseTask.Wait ();
			// Disposing the response releases it; only its headers are logged.
			using (var response = responseTask.Result)
				Device.PlatformServices.LogDebug ("response headers: " + response.Headers);
		}
		#endregion

		#region IWebPoster implementation

		public System.Collections.Generic.IDictionary<string, string> TestPing (string host)
		{
			Device.PlatformServices.LogDebug ("Trying ping: " + host + "/ping");
			try {
				var request = WebRequest.Create (string.Format("{0}/{1}", host, "ping")) as HttpWebRequest;
				if (request == null)
					return new Dictionary<string, string>();

				request.Method = "GET";

				var responseTask = Submit(request, new byte[0]);
				responseTask.Wait ();
				using (var response = responseTask.Result) {
					var dict = new Dictionary<string, string>();
					var headers = response.Headers;
					foreach (string key in headers.AllKeys) {
						dict[key] = headers[key];
					}
					return dict;
				}
			} catch (WebException) {
				return new Dictionary<string, string>();
			} catch (AggregateException e) {
				if (e.Flatten ().InnerException is WebException)
					return new Dictionary<string, string>();
				throw;
			}
		}

		#endregion
	}
}
