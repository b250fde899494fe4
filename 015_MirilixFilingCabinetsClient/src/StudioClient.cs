using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;
using Mirilix.FilingCabinets.Client.TokenProvider;
using Mirilix.FilingCabinets.Client.WebApi;
using Mirilix.FilingCabinets.Enums;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Linq;
using System.Net;

namespace Mirilix.FilingCabinets.Client
{
    /// <summary>
    /// Class to interact with FilingCabinetWebAPI using absolute WebAPI paths. Use this class if FilingCabinetWebAPI url is hosted under its domain name
    /// </summary>
    public class StudioClient : IStudioClient
    {
        /// <summary>
        /// Produces the access token for every call. It is null when the proxy-and-address
        /// constructor is used.
        /// </summary>
        private readonly ITokenProvider _tokenProvider;
        /// <summary>
        /// Receives every request along with the bearer string built by GetBearerToken.
        /// </summary>
        private readonly IWebApi _webapi;

        private readonly TokenCache _cache;
        private readonly IWebProxy _proxy;


        /// <summary>
        /// Builds a JwtTokenProvider from the authority, client id, resource and secret, and a
        /// WebApi for the base address. Every public method fetches a token before it calls the
        /// service, so this constructor and the test constructor are the ones that supply a token
        /// provider.
        /// </summary>
        public StudioClient(string authority, string clientId, string secret, string resource, IWebProxy proxy, Uri apiBaseAddress, TokenCache tokenCache)
        {
            _tokenProvider = new JwtTokenProvider(tokenCache, authority, clientId, resource, secret);
            _webapi = new WebApi.WebApi(apiBaseAddress, proxy);
            _proxy = proxy;
            _cache = tokenCache;
        }

        /// <summary>
        /// Sets no token provider. Any method that calls GetBearerToken needs one, so with this
        /// constructor only callers that never reach GetBearerToken can be served.
        /// </summary>
        public StudioClient(IWebProxy proxy, Uri apiBaseAddress)
        {
            _webapi = new WebApi.WebApi(apiBaseAddress, proxy);
            _proxy = proxy;
        }

        /// <summary>
        /// This function is used for unit testing.
        /// </summary>
        /// <param name="webapi"></param>
        /// <param name="tokenProvider"></param>
        public StudioClient(IWebApi webapi, ITokenProvider tokenProvider)
        {
            _webapi = webapi;
            _tokenProvider = tokenProvider;
        }

        /// <summary>
        /// Asks the token provider for a token on every call and prefixes it with the scheme. For
        /// an access token "abc" the result is "Bearer abc", which is the form the web API methods
        /// receive as jwt. If the provider throws, the exception propagates and no request is sent.
        /// </summary>
        public async Task<string> GetBearerToken()
        {
            var token = await _tokenProvider.GetJwtToken();
            return string.Format("Bearer {0}", token.AccessToken);
        }

        /// <summary>
        /// Returns the basic properties of an existing Filing Cabinet document. Sheet Versions are not returned, see <see cref="GetSheetVersionsByFilingCabinetAsync"/> instead
        /// </summary>
        /// <param name="cabinetId">The Filling Cabinet Identifier</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{FilingCabinet}"/></returns>
        public async Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByIdAsync(string cabinetId)
        {
            // The token is awaited before the request, so a failure to get a token surfaces before
            // any network call to the filing service. The same order holds in every method below.
            var jwt = await GetBearerToken();
            return await _webapi.GetFilingCabinetByIdAsync(jwt, cabinetId);
        }

        /// <summary>
        /// Returns the basic properties of an existing Filing Cabinet document. Sheet Versions are not returned, see <see cref="GetSheetVersionsByFilingCabinetAsync"/> instead
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{FilingCabinet}"/></returns>
        public async Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string projectId, string nameIdentifier)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetFilingCabinetByProjectIdAsync(jwt, projectId, nameIdentifier);
        }

        /// <summary>
        /// Returns a sequention collection of sheet versions of the specified filing cabinet (ID based on json web token).
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="includePdfUrl">If True, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{SheetVersion}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl)
        {
            // The WebApi call receives arguments in the same order as this method's parameters.
            var jwt = await GetBearerToken();
            return await _webapi.GetSheetVersionsByFilingCabinetAsync(jwt, nameIdentifier, projectId, includePdfUrl);
        }


        /// <summary>
        /// Returns a sequention collection of sheet versions of the specified filing cabinet (ID based on json web token) and sheet id.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="sheetId">The Identifier of the Sheet.</param>
        /// <param name="includePdfUrl">If True, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{SheetVersion}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string nameIdentifier, string projectId, string sheetId, bool includePdfUrl)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetSheetVersionsBySheetAsync(jwt, nameIdentifier, projectId, sheetId, includePdfUrl);
        }


        /// <summary>
        /// Gets the basic properties of an existing Sheet Version.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="sheetId">The Identifier of the Sheet</param>
        /// <param name="sheetVersionId">The Identifier of the Sheet Version</param>
        /// <param name="includePdfUrl">If True, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{SheetVersion}"/></returns>
        public async Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string nameIdentifier, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetSheetVersionAsync(jwt, nameIdentifier, projectId, sheetId, sheetVersionId, includePdfUrl);
        }


        /// <summary>
        /// Gets a sequential collection of all Filing Cabinet Disciplines.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{Discipline}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string nameIdentifier, string projectId)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetSheetsDisciplinesByFilingCabinetAsync(jwt, nameIdentifier, projectId);
        }


        /// <summary>
        /// Gets a paged, sequential collection of the longest-running sheet versions of the specified filing cabinet (ID based on json web token).
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="includePdfUrl">If true, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <param name="top">Value indicating how many sheet versions should be returned. Should be 0 or greater.</param>
        /// <param name="skip">Value indicating how many sheet versions should be skipped at the beginning of the result set. Should be 0 or greater. Default value is 0</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{SheetVersion}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            var jwt = await GetBearerToken();
            // A top of 0 is passed through unchanged. How the service reads 0 is decided by the
            // web API.
            return await _webapi.GetLatestSheetVersionsByFilingCabinetAsync(jwt, nameIdentifier, projectId, includePdfUrl, top, skip);
        }


        /// <summary>
        ///Gets a paged, sequential collection of the longest-running published sheet versions of the specified filing cabinet (ID based on json web token).
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="includePdfUrl">If true, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <param name="top">Value indicating how many sheet versions should be returned. Should be 0 or greater.</param>
        /// <param name="skip">Value indicating how many sheet versions should be skipped at the beginning of the result set. Should be 0 or greater. Default value is 0</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{SheetVersion}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            var jwt = await GetBearerToken();
            // Same paging rule as the latest-versions call. top and skip are forwarded as given,
            // without range checks, so negative values also reach the service.
            return await _webapi.GetPublishedSheetVersionsByFilingCabinetAsync(jwt, nameIdentifier, projectId, includePdfUrl, top, skip);
        }


        /// <summary>
        /// Gets a paged, sequential collection of the longest-running published sheet versions of the specified filing cabinet (ID based on json web token).
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="includePdfUrl">If true, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <param name="numberOfVersions">The number of sheet versions that are extracted for each sheet if set to a value greater than 0</param>
        /// <param name="top">Value indicating how many sheet versions should be returned. Should be 0 or greater.</param>
        /// <param name="skip">Value indicating how many sheet versions should be skipped at the beginning of the result set. Should be 0 or greater. Default value is 0</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{SheetVersion}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0)
        {
            // This overload differs from the one above only by the extra int numberOfVersions
            // before top. A call with four positional arguments can therefore bind to either,
            // depending on overload resolution. Named arguments such as numberOfVersions: or top:
            // make the intended overload explicit.
            var jwt = await GetBearerToken();
            return await _webapi.GetPublishedSheetVersionsByFilingCabinetAsync(jwt, nameIdentifier, projectId, includePdfUrl, numberOfVersions, top, skip);
        }


        /// <summary>
        /// Gets a paged, sequential collection of the sheets of the specified filing cabinet (ID based on json web token).
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="top">Value indicating how many sheet versions should be returned. Should be 0 or greater.</param>
        /// <param name="skip">Value indicating how many sheet versions should be skipped at the beginning of the result set. Should be 0 or greater. Default value is 0</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{Sheet}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string nameIdentifier, string projectId, int top = 0, int skip = 0)
        {
            var jwt = await GetBearerToken();
            // Paging values go to the service as given. The client does no check that they are 0
            // or greater.
            return await _webapi.GetSheetsByFilingCabinet(jwt, nameIdentifier, projectId, top, skip);
        }


        /// <summary>
        /// Gets the latest version and versions list of a given sheet
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="sheetId">The Identifier of the Sheet</param>
        /// <param name="includePdfUrl">If true, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{SheetVersionList}"/></returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string nameIdentifier, string projectId, string sheetId, bool includePdfUrl)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetLatestSheetVersionBySheetAsync(jwt, nameIdentifier, projectId, sheetId, includePdfUrl);
        }


        /// <summary>
        /// Gets the latest version and versions list of a given sheet
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="sheetId">The Identifier of the sheet</param>
        /// <param name="includePdfUrl">If true, provides a generated link (with time-limited access) to download the requested PDF.</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{SheetVersionList}"/></returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string nameIdentifier, string projectId, string sheetId, bool includePdfUrl)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetPublishedSheetVersionBySheetAsync(jwt, nameIdentifier, projectId, sheetId, includePdfUrl);
        }


        /// <summary>
        /// Deletes an existing sheet version by ID
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="sheetVersionId">The Identifier of the sheet version</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{bool}"/></returns>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string projectId, string sheetVersionId, string nameIdentifier)
        {
            // The parameter order here is projectId, sheetVersionId, nameIdentifier, unlike the
            // read methods, which start with nameIdentifier. Positional callers must follow this
            // order.
            var jwt = await GetBearerToken();
            return await _webapi.DeleteSheetVersionAsync(jwt, projectId, sheetVersionId, nameIdentifier);
        }


        /// <summary>
        /// Deletes a selection of existing sheet versions according to the filter values
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="queryOptions">Specifies a query to return the results (e.g. ?$top=5&amp;$skip=10&amp;$orderby=Title)</param>
        /// <param name="searchContent">Specifies a text query</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{bool}"/></returns>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string projectId, string queryOptions, string searchContent, string nameIdentifier)
        {
            // queryOptions and searchContent are forwarded untouched. They both select which sheet
            // versions are deleted, so a broad filter removes everything it matches.
            var jwt = await GetBearerToken();
            return await _webapi.DeleteAllSheetVersionsAsync(jwt, projectId, queryOptions, searchContent, nameIdentifier);
        }


        /// <summary>
        /// Posts a file upload URL
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="fileName">File name</param>
        /// <param name="batchId">ID of the Upload Batch which the file would belong</param>
        /// <param name="uploadUserIdentifier">If the Upload User is a user, this is the user ID</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{SinglepartUploadFile}"/></returns>
        public async Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string projectId, string fileName, string batchId, string uploadUserIdentifier, string nameIdentifier)
        {
            // Single-part upload. PostInitiateMultipartUploadFileAsync is the multipart
            // counterpart, which also takes a part count.
            var jwt = await GetBearerToken();
            return await _webapi.PostFileUploadUrlAsync(jwt, projectId, fileName, batchId, uploadUserIdentifier, nameIdentifier);
        }


        /// <summary>
        /// Returns a collection of batches including the progress status of each batch
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="queryOptions">Specifies a query to return the results(e.g. ?$filter=batch / completed ne null)</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{FileBatchProgress}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string projectId, string queryOptions, string nameIdentifier)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetBatchesProgressAsync(jwt, projectId, queryOptions, nameIdentifier);
        }


        /// <summary>
        /// Gets a count of completed batches which have not already been mapped to a sheet version
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{GetCompletedBatchCount}"/></returns>
        public async Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string projectId, string nameIdentifier)
        {
            var jwt = await GetBearerToken();
            return await _webapi.GetCompletedBatchCountAsync(jwt, projectId, nameIdentifier);
        }


        /// <summary>
        /// Signals successful completion of the upload process
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="uploadedFiles">List of the GUIDs of the uploaded files to be removed from FCTempfiles. Can be empty if no GUID belongs to a file that is already there</param>
        /// <param name="deletedFiles">List of the GUIDs of the files to be removed from FCTempfiles which were deleted by the uploading user. Can also be empty if no file belongs to a non-existing file</param>
        /// <param name="batchId">String that is unique per user and unique upload call</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <remarks>To be used when the upload process is complete. Calling this function excludes the files from being removed within 24 hours from FCTempfiles</remarks>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{bool}"/></returns>
        public async Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId, string nameIdentifier)
        {
            // The lists are forwarded as given. Per the remarks, either list may be empty; the
            // client does not replace a null list.
            var jwt = await GetBearerToken();
            return await _webapi.PostCompleteAsync(jwt, projectId, uploadedFiles, deletedFiles, batchId, nameIdentifier);
        }


        /// <summary>
        /// Posts a file upload URL
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="fileName">File name</param>
        /// <param name="batchId">ID of the Upload Batch which the file would belong</param>
        /// <param name="partsCount">The number of parts the file would be split</param>
        /// <param name="uploadUserIdentifier">If the Upload User is a user, this is the user ID</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{MultipartUploadFile}"/></returns>
        public async Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier, string nameIdentifier)
        {
            // partsCount fixes how many parts the service expects. It is forwarded without
            // validation, so 0 or negative values reach the service unchanged.
            var jwt = await GetBearerToken();
            return await _webapi.PostInitiateMultipartUploadFileAsync(jwt, projectId, fileName, batchId, partsCount, uploadUserIdentifier, nameIdentifier);
        }


        /// <summary>
        /// Aborts an ongoing multipart upload
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="fileGuid">GUID of the file to be uploaded</param>
        /// <param name="uploadId">File ID of multipart upload</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{bool}"/></returns>
        public async Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string projectId, string fileGuid, string uploadId, string nameIdentifier)
        {
            // fileGuid and uploadId identify the multipart upload to abort. They are passed as
            // given.
            var jwt = await GetBearerToken();
            return await _webapi.AbortMultipartUploadAsync(jwt, projectId, fileGuid, uploadId, nameIdentifier);
        }


        /// <summary>
        /// Completes a multipart upload
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="fileGuid">GUID of the file to be uploaded</param>
        /// <param name="uploadGuid">GUID of the Multipart upload</param>
        /// <param name="uploadId">File ID of Multipart upload</param>
        /// <param name="partsEtagList">Complete list parts of the file ETags</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{bool}"/></returns>
        public async Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList, string nameIdentifier)
        {
            // partsEtagList is forwarded as given; the client neither sorts it nor checks it
            // against partsCount.
            var jwt = await GetBearerToken();
            return await _webapi.CompleteMultipartUploadAsync(jwt, projectId, fileGuid, uploadGuid, uploadId, partsEtagList, nameIdentifier);
        }


        /// <summary>
        /// Updates values of existing sheet versions
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="deltaValues">Values to be updated in sheet versions</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{IEnumerable{SheetVersion}}"/></returns>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string projectId, UpdateSheetVersionsDelta deltaValues, string nameIdentifier)
        {
            var jwt = await GetBearerToken();
            // deltaValues is passed through unchanged. The service returns the updated sheet
            // versions.
            return await _webapi.UpdateSheetVersionsAsync(jwt , projectId, deltaValues, nameIdentifier);
        }


        /// <summary>
        /// Updates values of a set of sheet versions according to the filter values
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="editedValues">Values to be updated in sheet versions</param>
        /// <param name="queryOptions">Specifies a query to return the results(e.g. ?$filter=batch / completed ne null&amp;$top=5&amp;$skip=10&amp;$orderby=Title)</param>
        /// <param name="searchContent">Specifies a text query to return the results(e.g. "title 1" OR floor)</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{SheetVersionList}"/></returns>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent, string nameIdentifier)
        {
            var jwt = await GetBearerToken();
            // editedValues is applied to every sheet version matched by queryOptions and
            // searchContent together.
            return await _webapi.UpdateSheetVersionsByFilterAsync(jwt, projectId, editedValues, queryOptions, searchContent, nameIdentifier);
        }

        /// <summary>
        /// Publishes uploaded batch
        /// </summary>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="batchId">ID of Upload Batch</param>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{bool}"/></returns>
        public async Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string projectId, string batchId, string nameIdentifier)
        {
            var jwt = await GetBearerToken();
            return await _webapi.PublishSheetsAsync(jwt, projectId, batchId, nameIdentifier);
        }


        /// <summary>
        /// Returns the current version of the Web API.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{ApiVersion}"/></returns>
        public async Task<FilingCabinetResponseMessage<ApiVersion>> GetApiVersion(string nameIdentifier)
        {
            var jwt = await GetBearerToken();
            // The method name lacks the Async suffix, but it is asynchronous like the rest. It
            // forwards to GetApiVersionAsync.
            return await _webapi.GetApiVersionAsync(jwt, nameIdentifier);
        }


        /// <summary>
        /// Gets the addresses of all tiles of the specified sheet version.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="sheetVersionId">The Identifier of the Sheet Version</param>
        /// <param name="includeDownloadUrl">If True, adds a generated link (with time-limited access) to the response</param>
        /// <param name="includeSignature">If True, adds a generated a signature to the response</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{GetTiles}"/></returns>
        public async Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string nameIdentifier, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature)
        {
            var jwt = await GetBearerToken();
            // includeDownloadUrl and includeSignature are independent flags. Each adds its own
            // field to the response.
            return await _webapi.GetTilesAsync(jwt, nameIdentifier, projectId, sheetVersionId, includeDownloadUrl, includeSignature);
        }


        /// <summary>
        /// Gets cabinet package for offline data synchronization. Download the dtbx and the zip file to link to your existing filing cabinet package.
        /// Download the related cloud mirror link to create or sync the cloud mirror package.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="queryOptions">Specifies a query to return the results (e.g. ?$filter=Status/IsLatest eq 'Yes'). Only two parameters are supported: expand and filter.</param>
        /// <param name="checkPoint">Used for patch. To get a reliable Package versioning, this value is used to create an immutable snapshot of sheetVersions. All subsequent pagination calls must contain the checkpoint from the initial response.</param>
        /// <param name="option">The package download option. Download Latest - LatestOnly. Download Latest with non-latest metadata - Full</param>
        /// <param name="fileSystemBlockByteSize">The file system block size in bytes. This is typical for a valid synchronization with cloud mirror.</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{CabinetPackage}"/></returns>
        public async Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string nameIdentifier, string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize)
        {
            var jwt = await GetBearerToken();
            // Per the parameter docs, checkPoint must be the value from the first response on all
            // later paging calls. fileSystemBlockByteSize may be null and is forwarded as null.
            return await _webapi.GetPackageAsync(jwt, nameIdentifier, projectId, queryOptions, checkPoint, option, fileSystemBlockByteSize);
        }


        /// <summary>
        /// Gets cabinet package sizes given the user request parameters. Folders and tiles which will not be included during package generation are not included in the sizes calculation.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="checkPoint">Used for patch. To get a reliable Package versioning, this value is used to create an immutable snapshot of sheetVersions. All subsequent pagination calls must contain the checkpoint from the initial response.</param>
        /// <param name="fileSystemBlockByteSize">The file system block size in bytes. This is typical for a valid synchronization with cloud mirror.</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{CabinetPackageSizes}"/></returns>
        public async Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string nameIdentifier, string projectId, double checkPoint, int? fileSystemBlockByteSize)
        {
            var jwt = await GetBearerToken();
            // Same checkPoint rule as GetPackageAsync. This call takes no package option.
            return await _webapi.GetCabinetPackageSizesAsync(jwt, nameIdentifier, projectId, checkPoint, fileSystemBlockByteSize);
        }


        /// <summary>
        /// Gets cabinet package sheet version count.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="checkPoint">Used for patch. To get a reliable Package versioning, this value is used to create an immutable snapshot of sheetVersions. All subsequent pagination calls must contain the checkpoint from the initial response.</param>
        /// <param name="option">The package download option. Download Latest - LatestOnly. Download Latest with non-latest metadata - Full</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{GetCabinetSheetVersionCount}"/></returns>
        public async Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string nameIdentifier, string projectId, double checkPoint, PackageOption option)
        {
            var jwt = await GetBearerToken();
            // Takes a package option but no block size, unlike the sizes call.
            return await _webapi.GetCabinetSheetVersionCountAsync(jwt, nameIdentifier, projectId, checkPoint, option);
        }


        /// <summary>
        /// Gets the upload URL
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="uploadGuid">GUID of the upload</param>
        /// <param name="currentTime">Unified date header correct time</param>
        /// <param name="fileName">File name</param>
        /// <param name="batchId">Batch where the file belongs to</param>
        /// <param name="uploadUserIdentifier">If the Upload User is a user, this is the user ID</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{string}"/></returns>
        public async Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string nameIdentifier, string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier)
        {
            var jwt = await GetBearerToken();
            // currentTime is a string here and is forwarded as text. ExportSheetVersionsPdfAsync
            // takes a DateTimeOffset instead.
            return await _webapi.GetUploadUrlAsync(jwt, nameIdentifier, projectId, uploadGuid, currentTime, fileName, batchId, uploadUserIdentifier);
        }


        /// <summary>
        /// Gets the multipart file upload part URL
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="uploadGuid">GUID of the upload</param>
        /// <param name="currentTime">Unified date header correct time</param>
        /// <param name="uploadId">Multipart file upload ID</param>
        /// <param name="partNumber">Part number of the file being uploaded (from 1 to n)</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{string}"/></returns>
        public async Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string nameIdentifier, string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber)
        {
            var jwt = await GetBearerToken();
            // partNumber is 1-based per its doc. It is passed unchanged, so 0 reaches the service
            // as 0.
            return await _webapi.GetMultipartUploadPartUrlAsync(jwt, nameIdentifier, projectId, uploadGuid, currentTime, uploadId, partNumber);
        }


        /// <summary>
        /// Creates a zip file of the pdfs for the specified sheet versions and returns a url to download the file.
        /// </summary>
        /// <param name="nameIdentifier">If the calling user is a Studio user, the Studio User ID can be provided. If the calling user is not a Studio user, use the email address used to register with Studio Sessions</param>
        /// <param name="projectId">Identifier of the project to which the Filling Cabinet Identifier belongs to</param>
        /// <param name="sheetVersionIds">Identifiers of the Sheet Versions to be included in the zip file</param>
        /// <param name="currentTime">Unified date header correct time</param>
        /// <returns>Returns a <see cref="FilingCabinetResponseMessage{string}"/></returns>
        public async Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string nameIdentifier, string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime)
        {
            var jwt = await GetBearerToken();
            // sheetVersionIds is forwarded as given. Duplicates or an empty list are left for the
            // service to handle.
            return await _webapi.ExportSheetVersionsPdfAsync(jwt, nameIdentifier, projectId, sheetVersionIds, currentTime);
        }
        
    }
}
