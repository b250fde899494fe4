/*
 * Drives the WebApi client and HttpRequestSender through a handler that records each request and
 * answers every one with a fixed status and body, so no server is needed. The tests then check
 * what was sent (route, query, headers, body) and how a reply is read back into content, status
 * and error fields. A call that throws before sending leaves the recorded list unchanged, which
 * the first test uses to show that validation happens before any request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Api.Client;
using Mirilix.FilingCabinets.Client;
using Mirilix.FilingCabinets.Client.WebApi;
using Mirilix.Misc;
using Xunit;

namespace ValviDor.Tests.Clients
{
	public class WebApiTests
	{
		/// <summary>
		/// Requests collects every message in the order it was sent; each reply is a new message
		/// built from the same status and body.
		/// </summary>
		sealed class RecordingHandler : HttpMessageHandler
		{
			public readonly List<HttpRequestMessage> Requests = new List<HttpRequestMessage>();
			readonly HttpStatusCode status;
			readonly string body;

			/// <summary>
			/// The default body holds an Items array with two empty objects, which is why a list
			/// call reads back a count of 2.
			/// </summary>
			public RecordingHandler(HttpStatusCode status = HttpStatusCode.OK, string body = "{\"Items\":[{},{}]}")
			{
				this.status = status;
				this.body = body;
			}

			protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
			{
				Requests.Add(request);
				return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
			}
		}

		[Fact]
		public async Task CallSendsTheRouteHeadersAndODataQuery()
		{
			var handler = new RecordingHandler();
			var api = new WebApi(new Uri("http://127.0.0.1:5090/"), handler);
			var project = ShortGuid.NewShortGuid().ToString();

			await api.GetFilingCabinetByIdAsync("Bearer abc", project);
			var latest = await api.GetLatestSheetVersionsAsync(project, 5, 10, true);

			Assert.Equal(2, latest.Content.Count());
			// Index 1 is the second call; the Authorization header given only to the first call is
			// expected here too, so the token stays on the client for later calls.
			var request = handler.Requests[1];
			Assert.Equal(HttpMethod.Get, request.Method);
			// The arguments 5, 10, true become $top=5, $skip=10 and includePdfUrl=True.
			Assert.Equal($"http://127.0.0.1:5090/api/FilingCabinets/{project}/Sheets/Versions/Latest?includePdfUrl=True&$skip=10&$top=5", request.RequestUri.OriginalString);
			Assert.Equal("Bearer abc", request.Headers.GetValues("Authorization").Single());
			Assert.Equal("application/json", request.Headers.Accept.Single().MediaType);
			Assert.Equal(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, request.Headers.GetValues("Accept-Language").Single());
			Assert.False(request.Headers.Contains("BBNI"));

			// The project id is checked before sending, so the count stays at the two requests
			// above.
			await Assert.ThrowsAsync<ArgumentException>(() => api.GetLatestSheetVersionsAsync("not-a-project", 5, 10));
			Assert.Equal(2, handler.Requests.Count);
		}

		[Fact]
		public async Task SearchTextAndFilterValuesKeepTheirAmpersandsHashesAndPlusesInTheQuery()
		{
			var handler = new RecordingHandler();
			var api = new WebApi(new Uri("http://127.0.0.1:5090/"), handler);

			await api.UpdateSheetVersionsByFilterAsync(ShortGuid.NewShortGuid().ToString(), null, "editedValues=Title", "A&B=1 #2");
			var filter = new ODataQuery().Filter("Title", "eq", "R&D #1+50%").Serialize();

			// ParseQueryString decodes the query, so the values compare equal only if &, # and
			// spaces were escaped when sent.
			var sent = System.Web.HttpUtility.ParseQueryString(handler.Requests[0].RequestUri.Query);
			Assert.Equal(new[] { "editedValues", "s" }, sent.AllKeys);
			Assert.Equal("A&B=1 #2", sent["s"]);
			Assert.Equal("Title eq 'R&D #1+50%'", System.Web.HttpUtility.ParseQueryString(filter)["$filter"]);
		}

		[Fact]
		public async Task FailedCallCarriesTheErrorAndAnUnknownStatusReadsAsBadRequest()
		{
			// 418 has no ClientStatusCode of its own and is expected to read as BadRequest.
			var handler = new RecordingHandler((HttpStatusCode)418, "{\"Message\":\"no cabinet\"}");
			var api = new WebApi(new Uri("http://127.0.0.1:5090/"), handler);

			var reply = await api.GetFilingCabinetByIdAsync("Bearer abc", ShortGuid.NewShortGuid().ToString());

			Assert.False(reply.IsSuccessStatusCode);
			Assert.Equal(ClientStatusCode.BadRequest, reply.StatusCode);
			Assert.Null(reply.Content);
			Assert.Equal("no cabinet", reply.HttpError.Message);
		}

		[Fact]
		public async Task ApiResponseReadsErrorFieldsFromTheReply()
		{
			// The error body uses lower-case field names, which are still expected to fill Message
			// and ModelState.
			var handler = new RecordingHandler(HttpStatusCode.BadRequest, "{\"message\":\"invalid\",\"modelState\":{\"name\":[\"required\"]}}");
			var sender = new HttpRequestSender(new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1:5090/") });

			var reply = await sender.SendAsync<Dictionary<string, string>>("Bearer abc", "POST", "api/projects", new { name = "" });

			Assert.False(reply.IsSuccessful);
			Assert.Equal("invalid", reply.Message);
			Assert.Null(reply.Error);
			Assert.Equal("required", reply.ModelState["name"].Single());
			// The anonymous object is sent as its JSON form, with the empty name kept.
			Assert.Equal("{\"name\":\"\"}", await handler.Requests[0].Content.ReadAsStringAsync());
		}
	}
}
