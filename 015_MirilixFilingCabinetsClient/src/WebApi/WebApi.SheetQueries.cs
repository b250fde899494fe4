/*
 * Queries the filing-cabinet web service for a project's disciplines, sheets and sheet versions,
 * and posts a request that marks a sheet version as latest. Every method first checks that the
 * project id parses as a ShortGuid and throws ArgumentException otherwise, before any request is
 * sent. Each call sends one request through the shared _client, reads the whole body as a string
 * and passes both to ProviderResponseMessage. The list methods then copy the status, error and raw
 * response into a new message whose Content is only the Items of the parsed list.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Mirilix.FilingCabinets.Client.Responses;
using Mirilix.FilingCabinets.Enums;
using Mirilix.InternalClientApi;
using Mirilix.Misc;
using Newtonsoft.Json;

namespace Mirilix.FilingCabinets.Client.WebApi
{
    public partial class WebApi : IWebApi, IDisposable
    {
        /// <summary>
        /// Root segment that each request path below is built on; the parsed project id follows it.
        /// </summary>
        private const string FilingCabinetsControllerPath = ApiConstants.CabinetUri;

        /// <summary>
        /// Asks for the disciplines of the latest active sheet versions and returns only the list's
        /// Items.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetDisciplinesAsync(string projectId)
        {
            ShortGuid id;
            // The parsed ShortGuid, not the caller's string, is what goes into the URL.
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            var response = await _client.GetAsync($"{FilingCabinetsControllerPath}/{id}/Sheets/Versions/Latest/Active/Disciplines");
            var data = await response.Content.ReadAsStringAsync();
            // The body is handed over as text together with the response, so one helper builds
            // both the typed Content and the error fields.
            var msg = ProviderResponseMessage<Disciplinelist>(response, data);

            // Content is null when the helper yields no list, so callers must check it even when
            // the status looks successful.
            return new FilingCabinetResponseMessage<IEnumerable<Discipline>>
            {
                HttpError = msg.HttpError,
                StatusCode = msg.StatusCode,
                Content = msg.Content?.Items,
                HttpResponseMessage = msg.HttpResponseMessage
            };
        }

        /// <summary>
        /// Leaving top and skip both zero asks for the published versions with no paging options at
        /// all.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsAsync(string projectId, int top, int skip, bool includePdfUrl = false)
        {
            ShortGuid id;
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // Paging is added if either value is nonzero, so top 20 with skip 0 still sends
            // paging. Note that CreateODataQuery takes skip first and top second.
            string odata = (top != 0 || skip != 0) ? CreateODataQuery(skip, top) : null;
            // The OData text is joined straight after the includePdfUrl value with no separator
            // added here. The bool is written in its .NET form, True or False.
            var response = await _client.GetAsync($"{FilingCabinetsControllerPath}/{id}/Sheets/Versions/Published?includePdfUrl={includePdfUrl}{odata}");
            var data = await response.Content.ReadAsStringAsync();
            var msg = ProviderResponseMessage<SheetVersionList>(response, data);

            return new FilingCabinetResponseMessage<IEnumerable<SheetVersion>>
            {
                HttpError = msg.HttpError,
                StatusCode = msg.StatusCode,
                Content = msg.Content?.Items,
                HttpResponseMessage = msg.HttpResponseMessage
            };
        }

        /// <summary>
        /// Same query as the overload above, plus a numberOfVersions parameter passed on as given,
        /// with no range check.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsAsync(string projectId, int top, int skip, int numberOfVersions, bool includePdfUrl = false)
        {
            ShortGuid id;
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            string odata = (top != 0 || skip != 0) ? CreateODataQuery(skip, top) : null;
            // numberOfVersions sits between includePdfUrl and the OData text, so the paging string
            // is still appended last.
            var response = await _client.GetAsync($"{FilingCabinetsControllerPath}/{id}/Sheets/Versions/Published?includePdfUrl={includePdfUrl}&numberOfVersions={numberOfVersions}{odata}");
            var data = await response.Content.ReadAsStringAsync();
            var msg = ProviderResponseMessage<SheetVersionList>(response, data);

            return new FilingCabinetResponseMessage<IEnumerable<SheetVersion>>
            {
                HttpError = msg.HttpError,
                StatusCode = msg.StatusCode,
                Content = msg.Content?.Items,
                HttpResponseMessage = msg.HttpResponseMessage
            };
        }

        /// <summary>
        /// Same paging rules as the published query, but against the latest versions instead of the
        /// published ones.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsAsync(string projectId, int top, int skip, bool includePdfUrl = false)
        {
            ShortGuid id;
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            string odata = (top != 0 || skip != 0) ? CreateODataQuery(skip, top) : null;
            var response = await _client.GetAsync($"{FilingCabinetsControllerPath}/{id}/Sheets/Versions/Latest?includePdfUrl={includePdfUrl}{odata}");
            var data = await response.Content.ReadAsStringAsync();
            var msg = ProviderResponseMessage<SheetVersionList>(response, data);

            return new FilingCabinetResponseMessage<IEnumerable<SheetVersion>>
            {
                HttpError = msg.HttpError,
                StatusCode = msg.StatusCode,
                Content = msg.Content != null ? msg.Content.Items : null,
                HttpResponseMessage = msg.HttpResponseMessage
            };
        }

        /// <summary>
        /// Lists the project's sheets. Paging applies only when top or skip is nonzero.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsAsync(string projectId, int top, int skip)
        {
            ShortGuid id;
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // This path has no other query parameters, so "?" is put in front of the OData text
            // here rather than in the URL template.
            string odata = (top != 0 || skip != 0) ? "?" + CreateODataQuery(skip, top) : null;
            var response = await _client.GetAsync($"{FilingCabinetsControllerPath}/{id}/Sheets{odata}");
            var data = await response.Content.ReadAsStringAsync();
            var msg = ProviderResponseMessage<SheetList>(response, data);

            return new FilingCabinetResponseMessage<IEnumerable<Sheet>>
            {
                HttpError = msg.HttpError,
                StatusCode = msg.StatusCode,
                Content = msg.Content != null ? msg.Content.Items : null,
                HttpResponseMessage = msg.HttpResponseMessage
            };
        }

        #region History

        /// <summary>
        /// Posts an action message that marks the given version as the latest. sheetVersionId is
        /// placed in the path as given, without the check the project id gets.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> SetLatestSheetVersionAsync(string projectId, string sheetVersionId)
        {
            ShortGuid id;
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // The service reads the action name from the JSON body; the version to act on comes
            // from the URL.
            var pathMessage = new GenericMessage
            {
                action = "setlatest"
            };

            string jsonMessage = JsonConvert.SerializeObject(pathMessage);

            // The body is sent as UTF-8 with an application/json content type.
            var response =
               await
                   _client.PostAsync($"{FilingCabinetsControllerPath}/{id}/Sheets/Versions/{sheetVersionId}",
                       new StringContent(jsonMessage, Encoding.UTF8, "application/json"));

            var data = await response.Content.ReadAsStringAsync();
            // The response is not unwrapped here; Content is whatever bool ProviderResponseMessage
            // parses from the body.
            return ProviderResponseMessage<bool>(response, data);
        }

        #endregion

        /// <summary>
        /// Returns the whole version list wrapper, not just its Items; it holds at most one
        /// version.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionForSheetAsync(string projectId, string sheetId, bool includePdfUrl = false)
        {
            ShortGuid id;
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // Sorting by creation time, newest first, and keeping one row gives the newest
            // version.
            var odata = "$top=1&$orderby=created desc";
            var response = await _client.GetAsync($"{FilingCabinetsControllerPath}/{id}/Sheets/{sheetId}/Versions?{odata}&includePdfUrl={includePdfUrl}");
            var data = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<SheetVersionList>(response, data);
        }

        /// <summary>
        /// Like the method above, but with a second sort key for versions that share a creation
        /// time.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetMostRecentSheetVersionForSheetAsync(string projectId, string sheetId, bool includePdfUrl = false)
        {
            ShortGuid id;
            if (!ShortGuid.TryParse(projectId, out id))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // With two versions created at the same moment, the one with the higher publishVersion
            // comes first and is the one returned.
            var odata = "$top=1&$orderby=created desc,publishVersion desc";
            var response = await _client.GetAsync($"{FilingCabinetsControllerPath}/{id}/Sheets/{sheetId}/Versions?{odata}&includePdfUrl={includePdfUrl}");
            var data = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<SheetVersionList>(response, data);
        }
    }
}
