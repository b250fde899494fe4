/*
 * Wraps the filing-cabinet web API for callers that hold a raw access token. Each public method
 * puts the Bearer scheme in front of the token, then awaits the same-named IWebApi method with the
 * other arguments unchanged, and returns its response message as it is. The IWebApi is either
 * supplied by the caller or built from a base address and proxy. The class keeps no per-call
 * state. Any order of calls, such as starting a multipart upload before asking for part URLs, is
 * not enforced here.
 */
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;
using Mirilix.FilingCabinets.Client.WebApi;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Mirilix.FilingCabinets.Client
{
    public class RevuClient : IRevuClient
    {
        /// <summary>
        /// Receives every call. It is set once in a constructor and never null-checked, so a null
        /// passed to the injecting constructor shows up as a NullReferenceException on the first
        /// request.
        /// </summary>
        private readonly IWebApi _webapi;
        /// <summary>
        /// Set only by the constructor that builds its own WebApi; it stays null when an IWebApi is
        /// injected.
        /// </summary>
        private readonly IWebProxy _proxy;

        /// <summary>
        /// Passes the base address and proxy to the concrete WebApi, with the argument order
        /// swapped relative to this constructor, and also keeps the proxy.
        /// </summary>
        public RevuClient(IWebProxy proxy, Uri apiBaseAddress)
        {
            _webapi = new Mirilix.FilingCabinets.Client.WebApi.WebApi(apiBaseAddress, proxy);
            _proxy = proxy;
        }

        /// <summary>
        /// Uses the supplied IWebApi as it is, so any implementation of that interface can receive
        /// the calls; the proxy field is left unset.
        /// </summary>
        public RevuClient(IWebApi webapi)
        {
            _webapi = webapi;
        }

        /// <summary>
        /// Turns a raw token into the Bearer form: abc becomes Bearer abc. Nothing is trimmed or
        /// checked, so a token that already has the prefix becomes Bearer Bearer abc, and a null
        /// token gives Bearer followed by a space.
        /// </summary>
        internal string FormatBearerToken(string bearerToken)
        {
            return $"Bearer {bearerToken}";
        }

        #region GET
        /// <summary>
        /// IWebApi receives the formatted token, not the raw one; projectId is forwarded without
        /// validation.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string bearerToken, string projectId)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetFilingCabinetByProjectIdAsync(token, projectId);
        }

        /// <summary>
        /// includePdfUrl is forwarded as given; this class adds no default or override for it.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetSheetVersionsByFilingCabinetAsync(token, projectId, includePdfUrl);
        }

        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetSheetVersionsBySheetAsync(token, projectId, sheetId, includePdfUrl);
        }

        public async Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string bearerToken, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetSheetVersionAsync(token, projectId, sheetId, sheetVersionId, includePdfUrl);
        }

        public async Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string bearerToken, string projectId)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetSheetsDisciplinesByFilingCabinetAsync(token, projectId);
        }

        /// <summary>
        /// top and skip default to 0 and are passed through unchanged, so what 0 means is decided
        /// by IWebApi, not here.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetLatestSheetVersionsByFilingCabinetAsync(token, projectId, includePdfUrl, top, skip);
        }

        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetPublishedSheetVersionsByFilingCabinetAsync(token, projectId, includePdfUrl, top, skip);
        }

        /// <summary>
        /// A fourth int argument given by position lines up with top in the other overload and with
        /// numberOfVersions here, so naming the argument makes clear which one is meant.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetPublishedSheetVersionsByFilingCabinetAsync(token, projectId, includePdfUrl, numberOfVersions, top, skip);
        }

        /// <summary>
        /// Unlike its neighbours, this name lacks the Async suffix, but it is awaited and forwarded
        /// the same way.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string bearerToken, string projectId, int top = 0, int skip = 0)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetSheetsByFilingCabinet(token, projectId, top, skip);
        }

        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetLatestSheetVersionBySheetAsync(token, projectId, sheetId, includePdfUrl);
        }

        public async Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetPublishedSheetVersionBySheetAsync(token, projectId, sheetId, includePdfUrl);
        }
        #endregion

        #region DELETE

        /// <summary>
        /// The bool result comes straight from the web API's response message; no retry or
        /// confirmation happens here.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string bearerToken, string projectId, string sheetVersionId)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.DeleteSheetVersionAsync(token, projectId, sheetVersionId);
        }

        /// <summary>
        /// queryOptions and searchContent are raw strings handed on untouched; nothing here builds
        /// or escapes them, or rejects empty values.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string bearerToken, string projectId, string queryOptions, string searchContent)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.DeleteAllSheetVersionsAsync(token, projectId, queryOptions, searchContent);
        }
        #endregion

        #region POST
        public async Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string bearerToken, string projectId, string fileName, string batchId, string uploadUserIdentifier)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.PostFileUploadUrlAsync(token, projectId, fileName, batchId, uploadUserIdentifier);
        }

        /// <summary>
        /// queryOptions defaults to null and is forwarded as null, so what omitting it means
        /// depends on IWebApi.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string bearerToken, string projectId, string queryOptions = null)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetBatchesProgressAsync(token, projectId, queryOptions);
        }

        public async Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string bearerToken, string projectId)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetCompletedBatchCountAsync(token, projectId);
        }

        /// <summary>
        /// Both lists and batchId are forwarded as given, with no null or duplicate check here.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string bearerToken, string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.PostCompleteAsync(token, projectId, uploadedFiles, deletedFiles, batchId);
        }

        /// <summary>
        /// partsCount is forwarded unchecked, so zero or a negative count reaches the web API as it
        /// is.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string bearerToken, string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.PostInitiateMultipartUploadFileAsync(token, projectId, fileName, batchId, partsCount, uploadUserIdentifier);
        }

        public async Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadId)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.AbortMultipartUploadAsync(token, projectId, fileGuid, uploadId);
        }

        /// <summary>
        /// partsEtagList is passed on in the caller's order; this class neither sorts it by part
        /// number nor checks it against the parts count.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadGuid, string uploadId, List<Requests.PartETag> partsEtagList)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.CompleteMultipartUploadAsync(token, projectId, fileGuid, uploadGuid, uploadId, partsEtagList);
        }

        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string bearerToken, string projectId, UpdateSheetVersionsDelta deltaValues)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.UpdateSheetVersionsAsync(token, projectId, deltaValues);
        }

        /// <summary>
        /// editedValues and both query strings pass through untouched; only the token is changed.
        /// </summary>
        public async Task<Responses.FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string bearerToken, string projectId, Requests.SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent)
        {
            var token = FormatBearerToken(bearerToken);
            return await _webapi.UpdateSheetVersionsByFilterAsync(token, projectId, editedValues, queryOptions, searchContent);
        }

        public async Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string bearerToken, string projectId, string batchId)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.PublishSheetsAsync(token, projectId, batchId);
        }

        public async Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string bearerToken, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature)
        {
            string token = FormatBearerToken(bearerToken);
            return await _webapi.GetTilesAsync(token, projectId, sheetVersionId, includeDownloadUrl, includeSignature);
        }


        /// <summary>
        /// checkPoint and the nullable block size are forwarded unchanged; a null
        /// fileSystemBlockByteSize stays null and gets no default here.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string bearerToken, string projectId, string queryOptions,
            double checkPoint, PackageOption option, int? fileSystemBlockByteSize)
        {
            var token = FormatBearerToken(bearerToken);
            return await _webapi.GetPackageAsync(token, projectId, queryOptions, checkPoint, option, fileSystemBlockByteSize);
        }

        public async Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string bearerToken, string projectId,
            double checkPoint, int? fileSystemBlockByteSize)
        {
            var token = FormatBearerToken(bearerToken);
            return await _webapi.GetCabinetPackageSizesAsync(token, projectId, checkPoint, fileSystemBlockByteSize);
        }

        /// <summary>
        /// Unlike GetCabinetPackageSizesAsync, this takes a PackageOption but no block size; both
        /// values are forwarded as given.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string bearerToken, string projectId, 
            double checkPoint, PackageOption option)
        {
            var token = FormatBearerToken(bearerToken);
            return await _webapi.GetCabinetSheetVersionCountAsync(token, projectId, checkPoint, option);
        }

        /// <summary>
        /// currentTime is a string formatted by the caller and forwarded word for word; no clock is
        /// read and no format is imposed here.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string bearerToken, string projectId, string uploadGuid,
            string currentTime, string fileName, string batchId, string uploadUserIdentifier)
        {
            var token = FormatBearerToken(bearerToken);
            return await _webapi.GetUploadUrlAsync(token, projectId, uploadGuid, currentTime, fileName, batchId, uploadUserIdentifier);
        }

        /// <summary>
        /// partNumber is forwarded unchecked; no range is enforced against the parts count given
        /// when the upload was started.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string bearerToken, string projectId, string uploadGuid,
            string currentTime, string uploadId, int partNumber)
        {
            var token = FormatBearerToken(bearerToken);
            return await _webapi.GetMultipartUploadPartUrlAsync(token, projectId, uploadGuid, currentTime, uploadId, partNumber);
        }

        /// <summary>
        /// Unlike the upload URL methods, the time arrives as a DateTimeOffset value, so any
        /// conversion to text happens inside IWebApi.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string bearerToken, string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime)
        {
            var token = FormatBearerToken(bearerToken);
            return await _webapi.ExportSheetVersionsPdfAsync(token, projectId, sheetVersionIds, currentTime);
        }
        #endregion
    }
}
