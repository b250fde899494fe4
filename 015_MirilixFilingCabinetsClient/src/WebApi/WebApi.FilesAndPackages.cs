using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;
using Newtonsoft.Json;

namespace Mirilix.FilingCabinets.Client.WebApi
{
  public partial class WebApi: IWebApi, IDisposable
  {
    #region Files

    /// <summary>
    /// Returns pre-signed Url to upload a single part
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="fileName">fileName</param>
    /// <param name="batchId">batchId</param>
    /// <param name="uploadUserIdentifier">uploadUserIdentifier</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string projectId, string fileName, string batchId, string uploadUserIdentifier)
    {
      // Send Request

      HttpResponseMessage response;
      // Despite the Post name, this sends a GET with everything in the query string. fileName is
      // escaped; batchId and uploadUserIdentifier are interpolated without escaping, so a '?', '&',
      // '#' or '/' in either of them changes the path or adds query parameters. An empty fileName
      // leaves a double slash in the path.
      var url = $"{"api"}/filingcabinets/{projectId}/files/{Uri.EscapeDataString(fileName ?? string.Empty)}/?batchId={batchId}&uploadUserIdentifier={uploadUserIdentifier}";
      // Unlike the other calls in this region, no overload here takes a bearer token, so the
      // request goes out with whatever headers an earlier SetHeaders call left on the shared
      // client.
      response = await _client.GetAsync(url);

      // The body is read for every status code, so error bodies reach ProviderResponseMessage as
      // well as success bodies.
      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<SinglepartUploadFile>(response, responseString);
    }

    public async Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string bearerToken, string projectId, string queryOptions)
    {
      // SetHeaders runs on the shared client before the request, so the token and identifier given
      // here stay in place for later calls that do not set headers themselves. A null
      // nameIdentifier is passed explicitly rather than left out.
      SetHeaders(bearerToken, null);
      // This forwards to the two-argument overload. The token overloads differ only in the
      // nameIdentifier they hand to SetHeaders.
      return await GetBatchesProgressAsync(projectId, queryOptions);
    }

    public async Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string bearerToken, string projectId, string queryOptions, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await GetBatchesProgressAsync(projectId, queryOptions);
    }

    /// <summary>
    /// Gets the status of requested batches of files in a project
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="queryOptions">comma deliminated list of batchIds</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string projectId, string queryOptions)
    {
      // Send Request

      HttpResponseMessage response;
      // queryOptions is appended after '?' exactly as given, so the caller must supply a complete,
      // already-encoded query string such as batchIds=a,b. If it is empty the URL ends in "?", and
      // nothing limits its length.
      var url = $"{"api"}/filingcabinets/{projectId}/files/progress/?{queryOptions}";
      // The progress call is a GET with no body, so the result depends only on the project and the
      // query string.
      response = await _client.GetAsync(url);

      var responseString = await response.Content.ReadAsStringAsync();

      // Every method here funnels the response and its raw body through ProviderResponseMessage,
      // so status and deserialization are handled in one place.
      return ProviderResponseMessage<IEnumerable<FileBatchProgress>>(response, responseString);
    }


    /// <summary>
    /// Gets the count of completed batches of files in a project
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string bearerToken, string projectId)
    {
      // The header state this call sets persists on _client, so two concurrent calls on one
      // instance with different tokens can send each other's headers.
      SetHeaders(bearerToken, null);
      return await GetCompletedBatchCountAsync(projectId);
    }
    public async Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string bearerToken, string projectId, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await GetCompletedBatchCountAsync(projectId);
    }
    public async Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string projectId)
    {
      // Send Request

      HttpResponseMessage response;
      // The trailing slash is part of the route, as it is in the other files routes.
      var url = $"{"api"}/filingcabinets/{projectId}/files/completedBatchCount/";
      response = await _client.GetAsync(url);

      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<GetCompletedBatchCount>(response, responseString);
    }


    /// <summary>
    /// Provides a list of uploaded files and changes to existing files
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="uploadedFiles">list of fileGuids for files that were uploaded</param>
    /// <param name="deletedFiles">list of fileGuids for pre-existing files that were deleted</param>
    /// <param name="batchId">batchId</param>
    /// <returns>
    /// returns object with property {bool Success = (false, true)]}. The value of success will depend on whether or not the Activity queues were started successfully.
    /// If this value is true, all of the {fileNames} have been passed to the activity queues and will be processed.
    /// </returns>
    public async Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string bearerToken, string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId)
    {
      SetHeaders(bearerToken, null);
      return await PostCompleteAsync(projectId, uploadedFiles, deletedFiles, batchId);
    }

    public async Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string bearerToken, string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await PostCompleteAsync(projectId, uploadedFiles, deletedFiles, batchId);
    }

    public async Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId)
    {
      // Setup Content

      var request = new FileComplete
      {
        uploadedFiles = uploadedFiles,
        deletedFiles = deletedFiles
      };

      // Newtonsoft serializes null lists as JSON null, not as empty arrays, so passing null for
      // uploadedFiles or deletedFiles sends null to the service.
      var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

      // Send Request

      HttpResponseMessage response;
      // batchId travels in the query string, while the file lists travel in the JSON body.
      var url = $"{"api"}/filingcabinets/{projectId}/files/complete/?batchId={batchId}";

      // Passing the same lists again for the same batch sends an identical second request, and
      // nothing on this side removes duplicates.
      response = await _client.PostAsync(url, content);

      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<bool>(response, responseString);
    }


    /// <summary>
    /// Returns MultipartUpload DTO
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="fileName">name of file to be uploaded</param>
    /// <param name="batchId">batchId</param>
    /// <param name="partsCount">number of parts in multipart upload</param>
    /// <param name="uploadUserIdentifier">uploadUserIdentifier</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string bearerToken, string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier)
    {
      SetHeaders(bearerToken, null);
      return await PostInitiateMultipartUploadFileAsync(projectId, fileName, batchId, partsCount, uploadUserIdentifier);
    }
    public async Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string bearerToken, string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await PostInitiateMultipartUploadFileAsync(projectId, fileName, batchId, partsCount, uploadUserIdentifier);
    }
    public async Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier)
    {
      // Send Request


      HttpResponseMessage response;
      // This is another GET despite the Post name. partsCount is sent as its decimal string with
      // no range check, so zero or a negative count reaches the service unchanged.
      var url = $"{"api"}/filingcabinets/{projectId}/files/initmpu/{Uri.EscapeDataString(fileName ?? string.Empty)}/?batchId={batchId}&partsCount={partsCount}&uploadUserIdentifier={uploadUserIdentifier}";
      // The MultipartUploadFile returned here carries the upload identifiers that the abort and
      // complete calls below expect back.
      response = await _client.GetAsync(url);

      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<MultipartUploadFile>(response, responseString);
    }

    /// <summary>
    /// Aborts a multipart upload
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="fileGuid">fileGuid</param>
    /// <param name="uploadId">uploadId</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadId)
    {
      SetHeaders(bearerToken, null);
      return await AbortMultipartUploadAsync(projectId, fileGuid, uploadId);
    }

    public async Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadId, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await AbortMultipartUploadAsync(projectId, fileGuid, uploadId);
    }

    /// <summary>
    /// Completes Multipart Upload and Triggers Batch Queue
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="fileGuid">guid of File</param>
    /// <param name="uploadGuid">guid from InitiateMultipartUpload request</param>
    /// <param name="uploadId">Upload Id from InitiateMultipartUpload request</param>
    /// <param name="partsEtagList">list of part ETags</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList)
    {
      SetHeaders(bearerToken, null);
      return await CompleteMultipartUploadAsync(projectId, fileGuid, uploadGuid, uploadId, partsEtagList);
    }

    public async Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await CompleteMultipartUploadAsync(projectId, fileGuid, uploadGuid, uploadId, partsEtagList);
    }

    public async Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList)
    {
      // Setup Content

      var request = new CompleteMultipartUpload
      {
        Bucket = "", // Set by Filing Cabinet Client
        FileGuid = fileGuid,
        PartsEtagList = partsEtagList,
        UploadGuid = uploadGuid,
        UploadId = uploadId
      };
      // Bucket is serialized as an empty string, not null. PartsEtagList is sent in list order, so
      // the caller keeps the parts in the order they were uploaded.
      var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

      // Send Request
      HttpResponseMessage response;
      // uploadGuid and uploadId must both come from the same initiate call, because they are sent
      // together here.
      var url = $"{"api"}/filingcabinets/{projectId}/files/completempu";

      // A POST with a JSON body, so the body carries the fileGuid, uploadGuid, uploadId and
      // PartsEtagList instead of the URL.
      response = await _client.PostAsync(url, content);

      var responseString = await response.Content.ReadAsStringAsync();


      return ProviderResponseMessage<bool>(response, responseString);
    }

    #endregion Files


    #region SheetVersions

    /// <summary>
    /// Updates the Metadata of Sheet Versions
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="deltaValues">{sheetId, sheetVersionId, action, metadata (a Dict of UpdateMetaData key value pairs)}[]</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string bearerToken, string projectId, UpdateSheetVersionsDelta deltaValues)
    {
      SetHeaders(bearerToken, null);
      return await UpdateSheetVersionsAsync(projectId, deltaValues);
    }

    public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string bearerToken, string projectId, UpdateSheetVersionsDelta deltaValues, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await UpdateSheetVersionsAsync(projectId, deltaValues);
    }

    /// <summary>
    /// Updates the Metadata of Sheet Versions
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="deltaValues">{sheetId, sheetVersionId, action, metadata (a Dict of UpdateMetaData key value pairs)}[]</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string projectId, UpdateSheetVersionsDelta deltaValues)
    {
      // Setup Content
      var request = deltaValues;
      // deltaValues is serialized as given. A null argument produces the JSON literal null, not an
      // exception.
      var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
      
      // Send Request
      HttpResponseMessage response;
      // partialResponse is always false from this client, and callers cannot change it.
      var url = $"{"api"}/filingcabinets/{projectId}/sv?partialResponse=false";

      // This is a PUT, so the body replaces the metadata described by the delta.
      response = await _client.PutAsync(url, content);

      var responseString = await response.Content.ReadAsStringAsync();


      return ProviderResponseMessage<IEnumerable<SheetVersion>>(response, responseString);
    }

    /// <summary>
    /// Updates the Metadata of Sheet Versions by query
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="editedValues">{metadata (a Dict of UpdateMetaData key value pairs)}</param>
    /// <param name="queryOptions">editedValues=editableMetadataKeyName,editableMetadataKeyName|filters={metadataKeyName:metadataValue,metadataKeyName:[cases|tags]metadataValue,metadataKeyName:metadataValue}&mp=Return Preferences</param>
    /// <param name="searchContent">Search Text</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string bearerToken, string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent)
    {
      SetHeaders(bearerToken, null);
      return await UpdateSheetVersionsByFilterAsync(projectId, editedValues, queryOptions, searchContent);
    }

    public async Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string bearerToken, string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await UpdateSheetVersionsByFilterAsync(projectId, editedValues, queryOptions, searchContent);
    }

    /// <summary>
    /// Updates the Metadata of Sheet Versions by query
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <param name="editedValues">{metadata (a Dict of UpdateMetaData key value pairs)}</param>
    /// <param name="queryOptions">editedValues=editableMetadataKeyName,editableMetadataKeyName|filters={metadataKeyName:metadataValue,metadataKeyName:[cases|tags]metadataValue,metadataKeyName:metadataValue}&mp=Return Preferences</param>
    /// <param name="searchContent">Search Text</param>
    /// <returns></returns>
    public async Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent)
    {
      // Setup Content
      var request = editedValues;
      // editedValues travel in the body, while the filter and the search text travel in the URL.
      var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");


      // Send Request
      HttpResponseMessage response;
      // queryOptions is inserted raw, while searchContent is escaped so that '&', '#' or '=' stay
      // in the search text; a null searchContent yields "s=" with an empty value.
      var url = $"{"api"}/filingcabinets/{projectId}/sv/queryupdate/?{queryOptions}&s={Uri.EscapeDataString(searchContent ?? string.Empty)}";

      // A PUT, matching the single-update route, but against the queryupdate path.
      response = await _client.PutAsync(url, content);

      var responseString = await response.Content.ReadAsStringAsync();


      return ProviderResponseMessage<SheetVersionList>(response, responseString);
    }

    #endregion SheetVersions

    public async Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string bearerToken, string projectId, string batchId)
    {
      SetHeaders(bearerToken, null);
      return await PublishSheetsAsync(projectId, batchId);
    }

    public async Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string bearerToken, string projectId, string batchId, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      return await PublishSheetsAsync(projectId, batchId);
    }

    public async Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string projectId, string batchId)
    {
      // Send Request
      HttpResponseMessage response;
      // Publishing is keyed only by the project and batchId in the URL.
      var url = $"{"api"}/filingcabinets/{projectId}/sv/publish/?batchId={batchId}";

      // A null content sends the POST with no body, so the URL alone carries the request.
      response = await _client.PostAsync(url, null);

      // response.Content is read without a null check.
      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<bool>(response, responseString);
    }

    /// <summary>
    /// This is the only call without a token-free overload, and it always sets headers first.
    /// </summary>
    public async Task<FilingCabinetResponseMessage<ApiVersion>> GetApiVersionAsync(string bearerToken, string nameIdentifier)
    {
      SetHeaders(bearerToken, nameIdentifier);
      // The interpolated literals resolve to "api/version", relative to the client's base address.
      var response = await _client.GetAsync($"{"api"}/{"version"}");

      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<ApiVersion>(response, responseString);
    }

    /// <summary>
    /// Gets all tiles in a sheetVersion
    /// </summary>
    public async Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string bearer, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature)
    {
      // The tiles, package, count and sizes overloads take nameIdentifier before projectId, unlike
      // the files and sheet-version methods, which put it last.
      SetHeaders(bearer, null);
      return await GetTilesAsync(projectId, sheetVersionId, includeDownloadUrl, includeSignature);
    }

    public async Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string bearer, string nameIdentifier, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature)
    {
      SetHeaders(bearer, nameIdentifier);
      return await GetTilesAsync(projectId, sheetVersionId, includeDownloadUrl, includeSignature);
    }

    public async Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature)
    {
      // Send Request
      var response = await _client.GetAsync($"{"api"}/{"filingcabinets"}/{projectId}/tiles/{sheetVersionId}?includeDownloadUrl={includeDownloadUrl}&includeSignature={includeSignature}");

      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<GetTiles>(response, responseString);
    }


    /// <summary>
    /// checkPoint is a double that is interpolated with the current culture. On a culture whose
    /// decimal separator is a comma, 1.5 is sent as "1,5".
    /// </summary>
    public async Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string bearer, string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize)
    {
      SetHeaders(bearer, null);
      return await GetPackageAsync(projectId, queryOptions, checkPoint, option, fileSystemBlockByteSize);
    }


    public async Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string bearer, string nameIdentifier, string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize)
    {
      SetHeaders(bearer, nameIdentifier);
      return await GetPackageAsync(projectId, queryOptions, checkPoint, option, fileSystemBlockByteSize);
    }


    /// <summary>
    /// A null fileSystemBlockByteSize interpolates as an empty string, so the query carries
    /// "fileSystemBlockByteSize=" with no value rather than omitting the parameter.
    /// </summary>
    public async Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize)
    {
      // Send Request
      var response = await _client.GetAsync($"{"api"}/{"filingcabinets"}/{projectId}/package?{queryOptions}&checkPoint={checkPoint.ToString(CultureInfo.InvariantCulture)}&extendedPackage={option}&fileSystemBlockByteSize={fileSystemBlockByteSize}");

      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<CabinetPackage>(response, responseString);
    }

    public async Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string bearer, string projectId, double checkPoint, PackageOption option)
    {
      SetHeaders(bearer, null);
      return await GetCabinetSheetVersionCountAsync(projectId, checkPoint, option);
    }

    public async Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string bearer, string nameIdentifier, string projectId, double checkPoint, PackageOption option)
    {
      SetHeaders(bearer, nameIdentifier);
      return await GetCabinetSheetVersionCountAsync(projectId, checkPoint, option);
    }

    public async Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string projectId, double checkPoint, PackageOption option)
    {
      // Send Request
      var response = await _client.GetAsync($"{"api"}/{"filingcabinets"}/{projectId}/package/sv?checkPoint={checkPoint.ToString(CultureInfo.InvariantCulture)}&extendedPackage={option}");

      var responseString = await response.Content.ReadAsStringAsync();

      return ProviderResponseMessage<GetCabinetSheetVersionCount>(response, responseString);
    }

    public async Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string bearer, string projectId, double checkPoint, int? fileSystemBlockByteSize)
    {
      SetHeaders(bearer, null);
      return await GetCabinetPackageSizesAsync(projectId, checkPoint, fileSystemBlockByteSize);
    }

    public async Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string bearer, string nameIdentifier, string projectId, double checkPoint, int? fileSystemBlockByteSize)
    {
      SetHeaders(bearer, nameIdentifier);
      return await GetCabinetPackageSizesAsync(projectId, checkPoint, fileSystemBlockByteSize);
    }

    /// <summary>
    /// Both GetUploadUrlAsync overloads forward to a six-argument overload that the wrappers rely
    /// on. currentTime is passed through as a string without parsing.
    /// </summary>
    public async Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string bearer, string nameIdentifier, string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier)
    {
      SetHeaders(bearer, nameIdentifier);
      return await GetUploadUrlAsync(projectId, uploadGuid, currentTime, fileName, batchId, uploadUserIdentifier);
    }

    /// <summary>
    /// This overload places projectId second, where the one above places nameIdentifier, so a call
    /// with all-string arguments can bind to the wrong overload if an argument is dropped.
    /// </summary>
    public async Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string bearer, string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier)
    {
      SetHeaders(bearer, null);
      return await GetUploadUrlAsync(projectId, uploadGuid, currentTime, fileName, batchId, uploadUserIdentifier);
    }
  }
}
