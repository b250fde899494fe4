/*
 * Wraps calls to the filing-cabinet web service. Public entry points first write the caller's
 * credentials into the default headers of the shared `_client`, then hand off to request methods.
 * The request methods check the project or cabinet id with `ShortGuid.TryParse`, issue a GET, and
 * read the body as a string. That body goes through `ProviderResponseMessage`, which deserializes
 * it into the typed content on success or into an `HttpError` otherwise. Headers stay on the
 * client between calls, so a request made without `SetHeaders` reuses whatever the previous call
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Mirilix.Api.Client;
using Mirilix.FilingCabinets.Client.Responses;
using Mirilix.Misc;
using Newtonsoft.Json;

namespace Mirilix.FilingCabinets.Client.WebApi
{
    public partial class WebApi : IWebApi, IDisposable
    {
        /// <summary>
        /// Forwards to `GetUploadUrl`, moving `currentTime` from the third argument to the last, so
        /// the two parameter orders must stay matched.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier)
        {
            return await GetUploadUrl(projectId, uploadGuid, fileName, batchId, uploadUserIdentifier, currentTime);
        }

        /// <summary>
        /// Stores both the bearer value and the name identifier as default headers before
        /// forwarding, so they also apply to later requests on this client.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string bearer, string nameIdentifier, string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber)
        {
            SetHeaders(bearer, nameIdentifier);
            return await GetMultipartUploadPartUrlAsync(projectId, uploadGuid, currentTime, uploadId, partNumber);
        }

        /// <summary>
        /// Same as the overload above, but `SetHeaders` receives no name identifier, so the `BBNI`
        /// header is left off after the clear.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string bearer, string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber)
        {
            SetHeaders(bearer);
            return await GetMultipartUploadPartUrlAsync(projectId, uploadGuid, currentTime, uploadId, partNumber);
        }

        /// <summary>
        /// Does not touch headers; the request goes out with whatever `SetHeaders` last stored on
        /// the shared client.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber)
        {
            return await GetMultipartUploadPartUrl(projectId, uploadGuid, uploadId, partNumber, currentTime);
        }

        public async Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string bearer, string nameIdentifier, string projectId, List<string> sheetVersionIds,
            DateTimeOffset currentTime)
        {
            SetHeaders(bearer, nameIdentifier);
            return await ExportSheetVersionsPdfAsync(projectId, sheetVersionIds, currentTime);
        }

        public async Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string bearer, string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime)
        {
            SetHeaders(bearer);
            return await ExportSheetVersionsPdfAsync(projectId, sheetVersionIds, currentTime);
        }

        /// <summary>
        /// Header-free variant used by the two overloads above after they set credentials.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime)
        {
            return await GetSheetVersionsExportToPdf(projectId, sheetVersionIds, currentTime);
        }

        /// <summary>
        /// Builds the typed result in two stages: the status comes from
        /// `ApiHelper.ConvertToStatus`, and the body is read according to `IsSuccessStatusCode`. On
        /// success the JSON becomes `T`; otherwise it is read as `HttpError`. Because `Deserialize`
        /// swallows bad JSON, a malformed body gives null or default content rather than an
        /// exception.
        /// </summary>
        internal static FilingCabinetResponseMessage<T> ProviderResponseMessage<T>(HttpResponseMessage response, string content)
        {
            var providerResponse = new FilingCabinetResponseMessage<T>
            {
                StatusCode = ApiHelper.ConvertToStatus(response.StatusCode),
                HttpResponseMessage = response
            };

            if (providerResponse.IsSuccessStatusCode)
            {
                providerResponse.Content = Deserialize<T>(content);
            }
            else
            {
                // A null body leaves `HttpError` null; an empty or whitespace body also ends up
                // null through `Deserialize`.
                providerResponse.HttpError = content == null ? null : Deserialize<Responses.HttpError>(content);
            }

            return providerResponse;
        }

        /// <summary>
        /// Same shape as `ProviderResponseMessage`, but a successful body is returned verbatim as
        /// the string content without JSON parsing.
        /// </summary>
        private static FilingCabinetResponseMessage<string> ProviderStringResponseMessage(HttpResponseMessage response, string content)
        {
            var providerResponse = new FilingCabinetResponseMessage<string>
            {
                StatusCode = ApiHelper.ConvertToStatus(response.StatusCode),
                HttpResponseMessage = response
            };

            if (providerResponse.IsSuccessStatusCode)
            {
                providerResponse.Content = content;
            }
            else
            {
                providerResponse.HttpError = content == null ? null : Deserialize<Responses.HttpError>(content);
            }

            return providerResponse;
        }

        /// <summary>
        /// Returns `default(T)` for null, empty or whitespace input and for any `JsonException`.
        /// For example, `Deserialize&lt;int&gt;("abc")` yields 0, and
        /// `Deserialize&lt;FilingCabinet&gt;("")` yields null.
        /// </summary>
        public static T Deserialize<T>(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                return default(T);
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(data);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Replaces every default header on the shared client, so headers from a previous caller do
        /// not carry over. The bearer string is sent exactly as given, so any scheme prefix must
        /// already be part of it.
        /// </summary>
        private void SetHeaders(string bearerToken, string nameIdentifier = null)
        {
            _client.DefaultRequestHeaders.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonContentType));
            _client.DefaultRequestHeaders.Add("Authorization", bearerToken);
            // Sends the two-letter code of the current UI culture, for example "en" under en-US.
            // `TryAddWithoutValidation` is used so the value is not parsed first.
            _client.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // `BBNI` is added only for a non-empty identifier; since the clear above removes it,
            // omitting the identifier drops it from later requests too.
            if (!string.IsNullOrEmpty(nameIdentifier))
            {
                _client.DefaultRequestHeaders.Add("BBNI", nameIdentifier);
            }
        }

        public void Dispose()
        {
            // The null-conditional allows `Dispose` to run even if `_client` was never assigned.
            _client?.Dispose();
        }

        /// <summary>
        /// Headers are set before the id check, so an invalid id still overwrites the client's
        /// headers before the `ArgumentException` is thrown.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByIdAsync(string bearerToken, string cabinetId)
        {
            SetHeaders(bearerToken);
            if (!ShortGuid.TryParse(cabinetId, out ShortGuid sg))
            {
                throw new ArgumentException($"Invalid Cabinet Id: {cabinetId}");
            }

            // The parsed `ShortGuid` is interpolated, so the URL carries its string form rather
            // than the caller's raw text.
            var response = await _client.GetAsync($"api/FilingCabinets/{sg}");
            var content = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<FilingCabinet>(response, content);
        }

        /// <summary>
        /// Uses the same route as `GetFilingCabinetByIdAsync`, keyed by the project id, and sets no
        /// headers of its own.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings"), SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        private async Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string projectId)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid sg))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            var response = await _client.GetAsync($"api/FilingCabinets/{sg}");
            var content = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<FilingCabinet>(response, content);
        }

        /// <summary>
        /// Unwraps the `SheetVersionList` envelope into its `Items`. `Content` is null when the
        /// call failed or the body did not deserialize; status, error and raw response are copied
        /// across unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings"), SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        private async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsListAsync(string projectId, bool includePdfUrl)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid sg))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // The bool is interpolated through `ToString`, so the query reads `includePdfUrl=True`
            // or `includePdfUrl=False`.
            var response = await _client.GetAsync($"api/FilingCabinets/{sg}/Sheets/Versions?includePdfUrl={includePdfUrl}");
            var content = await response.Content.ReadAsStringAsync();
            var sheetVersionList = ProviderResponseMessage<SheetVersionList>(response, content);
            return new FilingCabinetResponseMessage<IEnumerable<SheetVersion>>
            {
                HttpError = sheetVersionList.HttpError,
                StatusCode = sheetVersionList.StatusCode,
                Content = sheetVersionList.Content?.Items,
                HttpResponseMessage = sheetVersionList.HttpResponseMessage
            };
        }

        /// <summary>
        /// Only `projectId` is validated; `sheetId` goes into the path unchecked and unescaped.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings"), SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        private async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionListAsync(string projectId, string sheetId, bool includePdfUrl)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid sg))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            var response = await _client.GetAsync($"api/FilingCabinets/{sg}/Sheets/{sheetId}/Versions?includePdfUrl={includePdfUrl}");
            var content = await response.Content.ReadAsStringAsync();
            var sheetVersionList = ProviderResponseMessage<SheetVersionList>(response, content);
            return new FilingCabinetResponseMessage<IEnumerable<SheetVersion>>
            {
                HttpError = sheetVersionList.HttpError,
                StatusCode = sheetVersionList.StatusCode,
                Content = sheetVersionList.Content?.Items,
                HttpResponseMessage = sheetVersionList.HttpResponseMessage
            };
        }

        /// <summary>
        /// Both `sheetId` and `sheetVersionId` are placed in the path as given, with no parsing or
        /// escaping.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings"), SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        private async Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(
            string projectId, string sheetId, string sheetVersionId, bool includePdfUrl)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid sg))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            var response = await _client.GetAsync($"api/FilingCabinets/{sg}/Sheets/{sheetId}/Versions/{sheetVersionId}?includePdfUrl={includePdfUrl}");
            var content = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<SheetVersion>(response, content);
        }

        /// <summary>
        /// Unlike the sheet-version lists, a missing envelope becomes an empty list, so callers get
        /// an empty collection rather than null even on error responses.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings"), SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        private async Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetDisciplineListAsync(string projectId)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid sg))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            var response = await _client.GetAsync($"api/FilingCabinets/{sg}/Disciplines");
            var content = await response.Content.ReadAsStringAsync();
            var responseShell = ProviderResponseMessage<Disciplinelist>(response, content);
            return new FilingCabinetResponseMessage<IEnumerable<Discipline>>
            {
                HttpResponseMessage = responseShell.HttpResponseMessage,
                HttpError = responseShell.HttpError,
                StatusCode = responseShell.StatusCode,
                Content = responseShell.Content == null ? new List<Discipline>() : responseShell.Content.Items
            };
        }

        /// <summary>
        /// Builds the paging query by applying `Skip` and then `Top` to a new `ODataQuery` and
        /// serializing the result.
        /// </summary>
        private static string CreateODataQuery(int skip, int top)
        {
            return new ODataQuery().Skip(skip).Top(top).Serialize();
        }
    }
}
