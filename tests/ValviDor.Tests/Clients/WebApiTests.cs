using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.FilingCabinets.Client.WebApi;
using Mirilix.Misc;
using Xunit;

namespace ValviDor.Tests.Clients
{
	public class WebApiTests
	{
		sealed class RecordingHandler : HttpMessageHandler
		{
			public readonly List<HttpRequestMessage> Requests = new List<HttpRequestMessage>();

			protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
			{
				Requests.Add(request);
				return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{\"Items\":[{},{}]}") });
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
			var request = handler.Requests[1];
			Assert.Equal(HttpMethod.Get, request.Method);
			Assert.Equal($"http://127.0.0.1:5090/api/FilingCabinets/{project}/Sheets/Versions/Latest?includePdfUrl=True&$skip=10&$top=5", request.RequestUri.OriginalString);
			Assert.Equal("Bearer abc", request.Headers.GetValues("Authorization").Single());
			Assert.Equal("application/json", request.Headers.Accept.Single().MediaType);
			Assert.Equal(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, request.Headers.GetValues("Accept-Language").Single());
			Assert.False(request.Headers.Contains("BBNI"));

			await Assert.ThrowsAsync<ArgumentException>(() => api.GetLatestSheetVersionsAsync("not-a-project", 5, 10));
			Assert.Equal(2, handler.Requests.Count);
		}
	}
}
