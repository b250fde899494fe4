namespace Mirilix.FilingCabinets.Client.WebApi
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    using Enums;

    using Newtonsoft.Json;

    using Responses;

    public partial class WebApi : IWebApi, IDisposable
    {
        /// <summary>
        /// Media type for JSON request bodies; the UTF-8 charset is passed separately where the
        /// content is built.
        /// </summary>
        private const string JsonContentType = "application/json";

        /// <summary>
        /// One client is shared by every call on this instance, so any headers set on it apply to
        /// every later request until they are set again.
        /// </summary>
        private readonly HttpClient _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebApi" /> class.
        /// </summary>
        /// <param name="baseAddress">The base <see cref="Uri" /> address for the service.</param>
        /// <param name="proxy">The proxy to use for the connection.</param>
        public WebApi(Uri baseAddress, IWebProxy proxy)
        {
            // A dedicated handler is built here so that the proxy can be chosen per instance.
            var httpClientHandler = new HttpClientHandler();
            httpClientHandler.Proxy = proxy;
            // With no proxy given, proxy use is switched off entirely rather than falling back to
            // the handler's default proxy.
            httpClientHandler.UseProxy = (proxy != null);

            // Every request path below is relative, so BaseAddress must be set. Standard Uri rules
            // apply: with a base of ".../api/", the path "filingcabinets/7" resolves to
            // ".../api/filingcabinets/7". Without the trailing slash, "api" is replaced instead.
            this._client = new HttpClient(httpClientHandler)
                               {
                                   BaseAddress = baseAddress
                               };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebApi" /> class.
        /// </summary>
        /// <param name="baseAddress">The base <see cref="Uri" /> address for the service.</param>
        /// <param name="handler">The message handler exposing send methods.</param>
        public WebApi(Uri baseAddress, HttpMessageHandler handler)
        {
            // The caller's handler is used as given, which lets a test handler answer requests
            // without any network access.
            this._client = new HttpClient(handler) { BaseAddress = baseAddress };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebApi" /> class.
        /// </summary>
        /// <param name="httpClient">Reference to the already initiated HttpClient.</param>
        public WebApi(HttpClient httpClient)
        {
            // The client is taken over as supplied. Its BaseAddress and default headers must
            // already suit the relative paths used below.
            this._client = httpClient;
        }

        /// <summary>
        /// The Get FilingCabinet.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <returns>FilingCabinet</returns>
        public async Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string bearerToken, string projectId)
        {
            // Headers are set first because the overload below only sends the request and adds no
            // credentials of its own.
            this.SetHeaders(bearerToken);

            // This wrapper only prepares headers; the path and response handling live in the
            // projectId-only overload.
            return await this.GetFilingCabinetByProjectIdAsync(projectId);
        }

        /// <summary>
        /// The Get FilingCabinet.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="nameIdentifier">A unique name identifier for user who is accessing the Mirilix 3D Collaboration service.  Can be email or arbitrary identifier for anonymous access</param>
        /// <returns>FilingCabinet</returns>
        public async Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string bearerToken, string projectId, string nameIdentifier)
        {
            // This variant also carries the user name identifier. Because headers stay on the
            // shared client, later calls keep it until the headers are set again.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetFilingCabinetByProjectIdAsync(projectId);
        }

        /// <summary>
        /// Get Sheet Versions that are within a Filing Cabinet. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <returns>SheetVersions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl)
        {
            // Headers are set before the request so that the shared client sends this token.
            this.SetHeaders(bearerToken);

            return await this.GetSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl);
        }

        /// <summary>
        /// Get Sheet Versions that are within a Filing Cabinet. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="nameIdentifier">A unique name identifier for user who is accessing the Mirilix 3D Collaboration service.  Can be email or arbitrary identifier for anonymous access</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <returns>SheetVersions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl)
        {
            // Note the parameter order here: nameIdentifier comes before projectId, unlike the
            // delete and upload overloads, where it comes last.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl);
        }

        /// <summary>
        /// Get Sheet Versions that are within a Filing Cabinet. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <returns>SheetVersions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string projectId, bool includePdfUrl)
        {
            // A bool is formatted by C# as "True" or "False", so the query reads
            // "includePdfUrl=True" and not "true".
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheetVersions?includePdfUrl={includePdfUrl}").ConfigureAwait(false);

            // The body is read as a collection. An empty result gives an empty sequence rather
            // than a single item.
            return await FilingCabinetResponseMessage<IEnumerable<SheetVersion>>.CreateAsync(response);
        }

        /// <summary>
        /// Get the Sheet Versions for a particular Sheet. Query strings 'top' and 'skip' are available for paging. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="sheetId">The sheet id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <returns>SheetVersion</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl)
        {
            // Headers are set first because the inner overload sends immediately.
            this.SetHeaders(bearerToken);

            return await this.GetSheetVersionsBySheetAsync(projectId, sheetId, includePdfUrl);
        }

        /// <summary>
        /// Get the Sheet Versions for a particular Sheet. Query strings 'top' and 'skip' are available for paging. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="nameIdentifier">A unique name identifier for user who is accessing the Mirilix 3D Collaboration service.  Can be email or arbitrary identifier for anonymous access</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="sheetId">The sheet id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <returns>SheetVersion</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, bool includePdfUrl)
        {
            // nameIdentifier again comes second here, before projectId.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetSheetVersionsBySheetAsync(projectId, sheetId, includePdfUrl);
        }

        /// <summary>
        /// Get the Sheet Versions for a particular Sheet. Query strings 'top' and 'skip' are available for paging. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="sheetId">The sheet id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <returns>SheetVersion</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string projectId, string sheetId, bool includePdfUrl)
        {
            // The sheet is chosen through the "sheet-id" query key, not a path segment. This path
            // also has a slash before "?" ("sheetVersions/?"), while the cabinet-wide call above
            // has none.
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheetVersions/?sheet-id={sheetId}&includePdfUrl={includePdfUrl}")
                .ConfigureAwait(false);

            // This is wrapped as a sequence even though it is filtered to one sheet, since a sheet
            // can have many versions.
            return await FilingCabinetResponseMessage<IEnumerable<SheetVersion>>.CreateAsync(response);
        }

        /// <summary>
        /// Gets the Sheet version 
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="sheetVersionId">The sheet version identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        /// <returns>
        /// SheetVersion
        /// </returns>
        public async Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string bearerToken, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl)
        {
            // Headers are set before the single-version lookup is sent.
            this.SetHeaders(bearerToken);

            return await this.GetSheetVersionAsync(projectId, sheetId, sheetVersionId, includePdfUrl);
        }

        /// <summary>
        /// Gets the Sheet version 
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="nameIdentifier">The name identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="sheetVersionId">The sheet version identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        public async Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl)
        {
            // The nameIdentifier variant applies both headers to the shared client before the
            // call.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetSheetVersionAsync(projectId, sheetId, sheetVersionId, includePdfUrl);
        }


        /// <summary>
        /// Get the Disciplines for each sheet in the project.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <returns>
        /// Disciplines
        /// </returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string bearerToken, string projectId)
        {
            // Headers are set before the disciplines request.
            this.SetHeaders(bearerToken);

            return await this.GetSheetsDisciplinesByFilingCabinetAsync(projectId);
        }

        /// <summary>
        /// Get the Disciplines for each sheet in the project.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="nameIdentifier">A unique name identifier for user who is accessing the Mirilix 3D Collaboration service.  Can be email or arbitrary identifier for anonymous access</param>
        /// <param name="projectId">The project id.</param>
        /// <returns>
        /// Disciplines
        /// </returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId)
        {
            // nameIdentifier comes before projectId in this overload.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetSheetsDisciplinesByFilingCabinetAsync(projectId);
        }

        /// <summary>
        /// Gets the sheets disciplines by filing cabinet asynchronous.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>Disciplines</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string projectId)
        {
            // The disciplines live under "sheets/", not "sheetVersions/".
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheets/disciplines").ConfigureAwait(false);

            return await FilingCabinetResponseMessage<IEnumerable<Discipline>>.CreateAsync(response);
        }

        /// <summary>
        /// Get the latest released Sheet Versions that are within a Filing Cabinet. Sheet Versions are returned in the descending order of releasedDate. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            // top and skip default to 0 and are always sent, so a caller who gives neither still
            // produces "top=0&skip=0". What 0 means is up to the service.
            this.SetHeaders(bearerToken);

            return await this.GetLatestSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl, top, skip);
        }

        /// <summary>
        /// Get the latest released Sheet Versions that are within a Filing Cabinet. Sheet Versions are returned in the descending order of releasedDate. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="nameIdentifier">A unique name identifier for user who is accessing the Mirilix 3D Collaboration service.  Can be email or arbitrary identifier for anonymous access</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            // The defaults for top and skip are repeated on every overload, so changing one
            // default means changing all three.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetLatestSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl, top, skip);
        }

        /// <summary>
        /// Get the latest released Sheet Versions that are within a Filing Cabinet. Sheet Versions are returned in the descending order of releasedDate. Optionally includes URLs for pdfs.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            // With top 20 and skip 40, the query becomes "includePdfUrl=False&top=20&skip=40" when
            // PDFs are not requested.
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheetVersions/latest?includePdfUrl={includePdfUrl}&top={top}&skip={skip}").ConfigureAwait(false);

            return await FilingCabinetResponseMessage<IEnumerable<SheetVersion>>.CreateAsync(response);
        }

        /// <summary>
        /// Get the most recent Published SheetVersion per Sheet that are within a Filing Cabinet. Sheet Versions are returned in the descending order of PublishDate. Optionally includes URLs for pdf.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            // This overload has no numberOfVersions and resolves to the plain "published" route.
            // Adding an int argument picks the "topVersions" overload instead.
            this.SetHeaders(bearerToken);

            return await this.GetPublishedSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl, top, skip);
        }

        /// <summary>
        /// Get the most recent Published SheetVersion per Sheet that are within a Filing Cabinet. Sheet Versions are returned in the descending order of PublishDate. Optionally includes URLs for pdf.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="nameIdentifier">A unique name identifier for user who is accessing the Mirilix 3D Collaboration service.  Can be email or arbitrary identifier for anonymous access</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            // The wrapper keeps the argument order of the overload it calls, apart from the
            // leading header values.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetPublishedSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl, top, skip);
        }

        /// <summary>
        /// Get the most recent Published SheetVersion per Sheet that are within a Filing Cabinet. Sheet Versions are returned in the descending order of PublishDate. Optionally includes URLs for pdf.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            // This route yields the most recent published version per sheet, with no per-sheet
            // count sent.
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheetVersions/published?includePdfUrl={includePdfUrl}&top={top}&skip={skip}").ConfigureAwait(false);

            return await FilingCabinetResponseMessage<IEnumerable<SheetVersion>>.CreateAsync(response);
        }

        /// <summary>
        /// Get the last numOfSheets Published SheetVersions per Sheet that are within a Filing Cabinet. Sheet Versions are returned in the descending order of PublishDate. Optionally includes URLs for pdf.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="numberOfVersions">Number of versions to return per Sheet.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0)
        {
            // numberOfVersions comes before top and skip, so positional calls must pass it third
            // after the header values. Otherwise the integers shift meaning.
            this.SetHeaders(bearerToken);

            return await this.GetPublishedSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl, numberOfVersions, top, skip);
        }

        /// <summary>
        /// Get the last numOfSheets Published SheetVersions per Sheet that are within a Filing Cabinet. Sheet Versions are returned in the descending order of PublishDate. Optionally includes URLs for pdf.
        /// </summary>
        /// <param name="bearerToken">Authentication token.</param>
        /// <param name="nameIdentifier">A unique name identifier for user who is accessing the Mirilix 3D Collaboration service.  Can be email or arbitrary identifier for anonymous access</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="numberOfVersions">Number of versions to return per Sheet.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0)
        {
            // Headers are set before the per-sheet version query.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetPublishedSheetVersionsByFilingCabinetAsync(projectId, includePdfUrl, numberOfVersions, top, skip);
        }

        /// <summary>
        /// Get the last numOfSheets Published SheetVersions per Sheet that are within a Filing Cabinet. Sheet Versions are returned in the descending order of PublishDate. Optionally includes URLs for pdf.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="includePdfUrl">Flag to include PDF URLS.</param>
        /// <param name="numberOfVersions">Number of versions to return per Sheet.</param>
        /// <param name="top">Number of sheet versions to return.</param>
        /// <param name="skip">Number of sheet versions to skip.</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0)
        {
            // numberOfVersions is sent under the short key "num", after top and skip. For example,
            // 3 versions per sheet with defaults gives "top=0&skip=0&num=3".
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheetVersions/published/topVersions?includePdfUrl={includePdfUrl}&top={top}&skip={skip}&num={numberOfVersions}").ConfigureAwait(false);

            return await FilingCabinetResponseMessage<IEnumerable<SheetVersion>>.CreateAsync(response);
        }

        /// <summary>
        /// Gets the sheets by filing cabinet.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="top">The top.</param>
        /// <param name="skip">The skip.</param>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string bearerToken, string projectId, int top = 0, int skip = 0)
        {
            // This method has no Async suffix, unlike its neighbours, but it is still
            // asynchronous. Headers are set before sending.
            this.SetHeaders(bearerToken);

            return await this.GetSheetsByFilingCabinet(projectId, top, skip);
        }

        /// <summary>
        /// Gets the sheets by filing cabinet.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="nameIdentifier">The name identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="top">The top.</param>
        /// <param name="skip">The skip.</param>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string bearerToken, string nameIdentifier, string projectId, int top = 0, int skip = 0)
        {
            // nameIdentifier comes before projectId here.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetSheetsByFilingCabinet(projectId, top, skip);
        }

        /// <summary>
        /// Gets the sheets by filing cabinet.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="top">The top.</param>
        /// <param name="skip">The skip.</param>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string projectId, int top, int skip)
        {
            // In this overload top and skip have no defaults, so a call with only a projectId
            // binds to a wrapper overload instead: a two-string call takes the bearer-token
            // wrapper.
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheets?top={top}&skip={skip}").ConfigureAwait(false);

            return await FilingCabinetResponseMessage<IEnumerable<Sheet>>.CreateAsync(response);
        }

        /// <summary>
        /// Gets the latest sheet version by sheet.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        /// <returns>Sheet verison</returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl)
        {
            // Headers are set before the per-sheet latest lookup.
            this.SetHeaders(bearerToken);

            return await this.GetLatestSheetVersionBySheetAsync(projectId, sheetId, includePdfUrl);
        }

        /// <summary>
        /// Gets the latest sheet version by sheet.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="nameIdentifier">The name identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        /// <returns>Sheet List</returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, bool includePdfUrl)
        {
            // The nameIdentifier variant sets both headers before the call.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetLatestSheetVersionBySheetAsync(projectId, sheetId, includePdfUrl);
        }

        /// <summary>
        /// Gets the latest sheet version by sheet.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        /// <returns>Sheet Versions</returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string projectId, string sheetId, bool includePdfUrl)
        {
            // Here the sheet id is a path segment, unlike the "sheet-id" query key used by the
            // version lookups above. The result is a SheetVersionList rather than a bare sequence.
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheets/{sheetId}/sheetVersions/latest?includePdfUrl={includePdfUrl}").ConfigureAwait(false);
            // The response is wrapped as SheetVersionList, so the JSON must match that type's
            // shape, not a plain array.
            return await FilingCabinetResponseMessage<SheetVersionList>.CreateAsync(response);
        }

        /// <summary>
        /// Gets the published sheet version by sheet.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        /// <returns>Sheet Version List</returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl)
        {
            // Headers are set before the per-sheet published lookup.
            this.SetHeaders(bearerToken);

            return await this.GetPublishedSheetVersionBySheetAsync(projectId, sheetId, includePdfUrl);
        }

        /// <summary>
        /// Gets the published sheet version by sheet.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="nameIdentifier">The name identifier.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        /// <returns>Sheet Version</returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, bool includePdfUrl)
        {
            // The nameIdentifier variant sets both headers before the call.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.GetPublishedSheetVersionBySheetAsync(projectId, sheetId, includePdfUrl);
        }

        /// <summary>
        /// Gets the published sheet version by sheet.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetId">The sheet identifier.</param>
        /// <param name="includePdfUrl">if set to <c>true</c> [include PDF URL].</param>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string projectId, string sheetId, bool includePdfUrl)
        {
            // This has the same path shape as the latest lookup, ending in "published" instead.
            HttpResponseMessage response = await this._client.GetAsync($"filingcabinets/{projectId}/sheets/{sheetId}/sheetVersions/published?includePdfUrl={includePdfUrl}").ConfigureAwait(false);
            return await FilingCabinetResponseMessage<SheetVersionList>.CreateAsync(response);
        }

        /// <summary>
        /// Deletes the sheet version.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetVersionId">The sheet version identifier.</param>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string bearerToken, string projectId, string sheetVersionId)
        {
            // Headers are set before the delete is sent.
            this.SetHeaders(bearerToken);

            return await this.DeleteSheetVersionAsync(projectId, sheetVersionId);
        }

        /// <summary>
        /// Deletes the sheet version.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetVersionId">The sheet version identifier.</param>
        /// <param name="nameIdentifier">An id of someone uploading the file.</param>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string bearerToken, string projectId, string sheetVersionId, string nameIdentifier)
        {
            // In the delete overloads nameIdentifier is the last parameter, unlike most of the
            // read overloads.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.DeleteSheetVersionAsync(projectId, sheetVersionId);
        }

        /// <summary>
        /// Deletes the sheet version.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="sheetVersionId">The sheet version identifier.</param>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string projectId, string sheetVersionId)
        {
            // Deletion targets one version by path only, with no sheet id; the version id alone
            // must identify it.
            HttpResponseMessage response = await this._client.DeleteAsync($"filingcabinets/{projectId}/sheetVersions/{sheetVersionId}").ConfigureAwait(false);
            // The result is read as a bool, so the response body is expected to be a JSON boolean.
            return await FilingCabinetResponseMessage<bool>.CreateAsync(response);
        }

        /// <summary>
        /// (Not Released to external) Deletes the sheet version.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="queryOptions">Upgraded query Options for deleting sheetVersions</param>
        /// <param name="searchContent">Implementation default search content.</param>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string bearerToken, string projectId, string queryOptions, string searchContent)
        {
            // Headers are set before the bulk delete.
            this.SetHeaders(bearerToken);

            return await this.DeleteAllSheetVersionsAsync(projectId, queryOptions, searchContent);
        }

        /// <summary>
        /// (Not Released to external) Deletes the sheet version.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="queryOptions">Upgraded query Options for deleting sheetVersions</param>
        /// <param name="searchContent">Implementation default search content.</param>
        /// <param name="nameIdentifier">The name identifier.</param>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string bearerToken, string projectId, string queryOptions, string searchContent, string nameIdentifier)
        {
            // nameIdentifier is last here, as in the single delete.
            this.SetHeaders(bearerToken, nameIdentifier);

            return await this.DeleteAllSheetVersionsAsync(projectId, queryOptions, searchContent);
        }

        /// <summary>
        /// (Not Released to external) Deletes the sheet version.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="queryOptions">Upgraded query Options for deleting sheetVersions</param>
        /// <param name="searchContent">Implementation default search content.</param>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string projectId, string queryOptions, string searchContent)
        {
            // An HttpRequestMessage is built by hand because DeleteAsync cannot carry a body, and
            // this request needs one.
            var message = new HttpRequestMessage(HttpMethod.Delete, $"filingcabinets/{projectId}/sheetVersions");
            // The anonymous object's property names become the JSON keys, giving
            // {"options":...,"contentFilter":...}. Renaming a property changes what the service
            // receives.
            message.Content = new StringContent(
                JsonConvert.SerializeObject(
                    new
                    {
                        options = queryOptions,
                        contentFilter = searchContent
                    }),
                Encoding.UTF8,
                JsonContentType);
            // The request goes through SendAsync on the same shared client, so the headers already
            // set on it still apply.
            HttpResponseMessage response = await this._client.SendAsync(message).ConfigureAwait(false);
            // As with the single delete, the result is read as a bool.
            return await FilingCabinetResponseMessage<bool>.CreateAsync(response);
        }

        /// <summary>
        /// Posts the file upload URL.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="batchId">The batch id.</param>
        /// <param name="uploadUserIdentifier">The upload user identifier.</param>
        /// <returns>
        /// Url
        /// </returns>
        public async Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string bearerToken, string projectId, string fileName, string batchId, string uploadUserIdentifier)
        {
            // Headers are set before requesting the upload link. The upload user identifier is a
            // separate argument here, not a header.
            this.SetHeaders(bearerToken);

            return await this.PostFileUploadUrlAsync(projectId, fileName, batchId, uploadUserIdentifier);
        }

        /// <summary>
        /// Posts the file upload URL.
        /// </summary>
        /// <param name="bearerToken">The bearer token.</param>
        /// <param name="projectId">The project.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="batchId">The batch id.</param>
        /// <param name="uploadUserIdentifier">An id of someone uploading the file.</param>
        /// <param name="nameIdentifier">The name identifier.</param>
        /// <returns>
        /// Url
        /// </returns>
        public async Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string bearerToken, string projectId, string fileName, string batchId, string uploadUserIdentifier,string nameIdentifier)
        {
            // Both nameIdentifier and uploadUserIdentifier are passed. Only nameIdentifier goes to
            // the header step, while the other is handed to the request overload.
            this.SetHeaders(bearerToken, nameIdentifier);

            // This calls a four-argument request overload that is declared outside this part of
            // the class.
            return await this.PostFileUploadUrlAsync(projectId, fileName, batchId, uploadUserIdentifier);
        }
    }
}
