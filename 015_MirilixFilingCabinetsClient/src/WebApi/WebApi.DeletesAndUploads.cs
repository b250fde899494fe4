using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;
using Mirilix.Misc;

using Newtonsoft.Json;

namespace Mirilix.FilingCabinets.Client.WebApi
{
    public partial class WebApi : IWebApi, IDisposable
    {
        /// <summary>
        /// Deletes all issued sets containing a specific sheet version from a single project.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteIssueSetSheetsAsync(string projectId, string sheetVersionId)
        {
            // The project id must parse as a ShortGuid before any request is made; an invalid id
            // throws instead of returning an error response, so no network call happens.
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            // The parsed ShortGuid, not the raw string, is written into the path, so the server
            // always receives the id in ShortGuid form. sheetVersionId is not checked and goes
            // into the path as given.
            var httpResponse = await _client.DeleteAsync($"api/FilingCabinets/{projectGuid}/Sheets/Versions/{sheetVersionId}");
            // The body is read even for failure status codes so that ProviderResponseMessage can
            // report the server's error text.
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            return ProviderResponseMessage<bool>(httpResponse, responseContent);
        }

        /// <summary>
        /// Deletes the issued sheet versions matching the query options and search content.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> DeleteAllProjectsIssueSetSheetsAsync(string projectId, string queryOptions, string searchContent)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            // queryOptions is inserted as raw query text and searchContent is not URL-encoded
            // here, so callers must pass already-encoded values; a leading "&" or "?" in
            // queryOptions would produce an empty parameter.
            var httpResponse = await _client.DeleteAsync($"api/FilingCabinets/{projectGuid}/Sheets/Versions/All?{queryOptions}&searchContent={searchContent}");
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            return ProviderResponseMessage<bool>(httpResponse, responseContent);
        }

        /// <summary>
        /// Used to initiate a 'single part' upload, returning the url
        /// to use for the PUT that uploads the file.
        /// Throws an ArgumentException if the project id is invalid.
        /// </summary>
        /// <param name="projectId">The project to upload the files into.</param>
        /// <param name="batchId">The batch the upload should be associated with. </param>
        /// <param name="fileName">The name of the file to upload. </param>
        /// <param name="uploadUserIdentifier">A combination of user and client values that identify the uploading client.</param>
        public async Task<FilingCabinetResponseMessage<SinglepartUploadFile>>
            UploadUrlAsync(string projectId, string batchId, string fileName, string uploadUserIdentifier)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            // The file name and batch id are sent in the JSON body rather than the URL, so they
            // need no escaping.
            var content = new StringContent(JsonConvert.SerializeObject(new UploadUrlRequestFile
            {
                BatchId = batchId,
                Name = fileName,
                UploadUserIdentifier = uploadUserIdentifier
            }), Encoding.UTF8, JsonContentType);
            var httpResponse = await _client.PostAsync($"api/FilingCabinets/{projectGuid}/UploadUrlFile", content);
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            return ProviderResponseMessage<SinglepartUploadFile>(httpResponse, responseContent);
        }

        /// <summary>
        /// This call is used to get the current progress of the file uploads and processing.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="queryOptions"></param>
        public async Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>>
            FilesBatchesProgressAsync(string projectId, string queryOptions)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            // queryOptions is appended after "?" unchanged; an empty value leaves a trailing "?",
            // which the request still accepts as an empty query.
            var httpResponse = await _client.GetAsync($"api/FilingCabinets/{projectGuid}/Files/Progress?{queryOptions}");
            var responseContent = await httpResponse.Content.ReadAsStringAsync();
            var filingCabinetResponse = ProviderResponseMessage<FileBatchProgressList>(httpResponse, responseContent);
            // The server wraps the batches in a list object; only its Items are handed back, so
            // Content is null when the body did not deserialize, while status and error are still
            // copied.
            return new FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>
            {
                HttpError = filingCabinetResponse.HttpError,
                StatusCode = filingCabinetResponse.StatusCode,
                Content = filingCabinetResponse.Content?.Items,
                HttpResponseMessage = filingCabinetResponse.HttpResponseMessage
            };
        }

        /// <summary>
        /// Used to notify the server that the files of a given batch have been uploaded,
        /// listing the uploaded files and the files to delete.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>>
            FilesUploadCompleteAsync(string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            // Both lists are serialized as given; a null list becomes a JSON null rather than an
            // empty array.
            var content = new StringContent(JsonConvert.SerializeObject(new UploadComplete
            {
                UploadedFiles = uploadedFiles,
                DeletedFiles = deletedFiles,
                BatchId = batchId
            }), Encoding.UTF8, JsonContentType);
            var httpResponse = await _client.PostAsync($"api/FilingCabinets/{projectGuid}/UploadsComplete", content);
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            return ProviderResponseMessage<bool>(httpResponse, responseContent);
        }

        /// <summary>
        /// This call is used to get the completed batches count.
        /// </summary>
        /// <param name="projectId"></param>
        public async Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> 
            FilesCompletedBatchCountAsync(string projectId)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            var httpResponse = await _client.GetAsync($"api/FilingCabinets/{projectGuid}/Files/CompletedBatchCount");
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            return ProviderResponseMessage<GetCompletedBatchCount>(httpResponse, responseContent);
        }

        #region Multipart Uploads

        /// <summary>
        /// Used to initiate a 'multipart' upload, returning a list
        /// of urls to use to upload parts of the file.
        /// Throws an ArgumentException if the project id is invalid.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<MultipartUploadFile>> 
            MultipartUploadAsync(string projectId, string batchId, string fileName, string uploadUserIdentifier, int partsCount)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            // partsCount tells the server how many part upload urls to return; it is passed
            // through without a range check, so zero or a negative value is left for the server to
            // reject.
            var content = new StringContent(JsonConvert.SerializeObject(new UploadUrlRequestMultipartFile
            {
                BatchId = batchId,
                Name = fileName,
                UploadUserIdentifier = uploadUserIdentifier,
                PartsCount = partsCount
            }), Encoding.UTF8, JsonContentType);
            // A multipart upload that is started but never finished should be ended with
            // AbortMultipartUploadAsync using the returned file guid and upload id.
            var httpResponse = await _client.PostAsync($"api/FilingCabinets/{projectGuid}/InitiateMultipartUploadFile", content);
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            return ProviderResponseMessage<MultipartUploadFile>(httpResponse, responseContent);
        }

        /// <summary>
        /// Used to abort an incomplete multipart upload.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> 
            AbortMultipartUploadAsync(string projectId, string fileGuid, string uploadId)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
                throw new ArgumentException($"Invalid Project Id: {projectId}");

            // This abort is sent as a GET, not a DELETE; fileGuid and uploadId go into the query
            // string unencoded, so they must not contain "&", "#" or spaces.
            var httpResponse = await _client.GetAsync($"api/FilingCabinets/{projectGuid}/AbortMultipartUpload?fileGuid={fileGuid}&uploadId={uploadId}");
            var responseContent = await httpResponse.Content.ReadAsStringAsync();

            return ProviderResponseMessage<bool>(httpResponse, responseContent);
        }

        #endregion
    }
}
