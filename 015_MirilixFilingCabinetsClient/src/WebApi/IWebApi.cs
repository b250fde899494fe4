/*
 * Declares the asynchronous contract of a filing-cabinet client. It covers reading cabinets,
 * sheets, sheet versions, disciplines, tiles, packages and counts; deleting, updating and
 * publishing sheet versions; and requesting upload URLs for single-part or multipart uploads.
 * Every method returns a Task of FilingCabinetResponseMessage around its payload type, so callers
 * unwrap one envelope whatever the operation. Most operations come as overload families that
 * differ only in whether a bearer token and a nameIdentifier string are passed, and some add a
 * form with neither. Upload calls are linked by shared identifiers: batchId across upload,
 * completion, progress and publishing, and uploadId across the multipart calls.
 */
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.FilingCabinets.Client.WebApi
{
    /// <summary>
    /// Nearly every parameter is a string, so the compiler tells overloads apart mainly by argument
    /// count or by where a bool, int or typed parameter sits, not by meaning.
    /// </summary>
    public interface IWebApi
    {
        /// <summary>
        ///     Calls the internal API method to get FilingCabinet information, based on the provided cabinetId parameter.
        /// </summary>
        /// <param name="cabinetId"> An identifier string for the filing cabinet. </param>
        /// <returns> System.Threading.Tasks.Task </returns>
        Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByIdAsync(string bearerToken, string cabinetId);

        /// <summary>
        ///     Calls the internal API method to get FilingCabinet information, based on the provided projectId parameter.
        /// </summary>
        /// <param name="projectId"> An identifier string for the project. </param>
        /// <returns> System.Threading.Tasks.Task </returns>
        Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string bearerToken, string projectId);

        /// <summary>
        /// Here nameIdentifier comes last, after projectId, while most read overloads put it
        /// second. Both are strings, so a positional call with the values swapped still compiles
        /// and sends each value in the other role. Named arguments avoid that.
        /// </summary>
        Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string bearerToken, string projectId, string nameIdentifier);

        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl);

        /// <summary>
        /// The extra string sits before includePdfUrl, so a call with three strings and a bool
        /// cannot bind to the two-string form above, and the count alone picks this overload.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl);

        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl);

        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, bool includePdfUrl);

        Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string bearerToken, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl);

        /// <summary>
        /// sheetVersionId follows sheetId. With nameIdentifier second, the call takes five strings
        /// before the bool, and all of them can be swapped without a compile error.
        /// </summary>
        Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl);

        Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string bearerToken, string projectId);

        /// <summary>
        /// Same split as the other reads: a third string in second position selects this form over
        /// the one taking only the token and projectId.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId);

        /// <summary>
        /// Get the latest version of all sheets in a filing cabinet
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0);

        /// <summary>
        /// top and skip default to 0. Optional-parameter defaults are copied into each caller's
        /// compiled call, so changing a default here only reaches callers once they are recompiled.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0);

        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0);

        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0);

        /// <summary>
        /// This overload shares the leading bool and int positions with the two-int form above.
        /// With five positional arguments such as (token, projectId, true, 5, 10), the compiler
        /// prefers that form: it binds top = 5 and skip = 10 with no default used, whereas this one
        /// would need skip defaulted. Naming numberOfVersions is what reliably selects this
        /// overload.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0);

        /// <summary>
        /// The same rule applies with nameIdentifier. Six positional arguments ending in 5 and 10
        /// bind to the two-int overload as top and skip, so numberOfVersions has to be named to
        /// reach this form.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string nameIdentifier, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0);

        /// <summary>
        /// This name has no Async suffix, but it still returns a Task and has to be awaited like
        /// the others. It is paged by the same optional top and skip.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string bearerToken, string projectId, int top = 0, int skip = 0);

        Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string bearerToken, string nameIdentifier, string projectId, int top = 0, int skip = 0);
        /// <summary>
        /// Get the latest version of a sheet based on sheet id
        /// </summary>
        Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl);

        /// <summary>
        /// Unlike GetSheetVersionAsync, these per-sheet latest and published lookups return a
        /// SheetVersionList rather than a single SheetVersion.
        /// </summary>
        Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, bool includePdfUrl);

        Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl);

        Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string bearerToken, string nameIdentifier, string projectId, string sheetId, bool includePdfUrl);

        /// <summary>
        /// Delete a sheet version
        /// </summary>
        Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string bearerToken, string projectId, string sheetVersionId);

        /// <summary>
        /// The success payload is a bool inside the envelope. nameIdentifier is last here, after
        /// sheetVersionId, and both are strings.
        /// </summary>
        Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string bearerToken, string projectId, string sheetVersionId, string nameIdentifier);

        /// <summary>
        /// queryOptions and searchContent are both plain strings, so their order must match the
        /// declaration. In this family the nameIdentifier form is declared first.
        /// </summary>
        Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string bearerToken, string projectId, string queryOptions, string searchContent, string nameIdentifier);

        Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string bearerToken, string projectId, string queryOptions, string searchContent);

        /// <summary>
        /// In the six-string form nameIdentifier follows uploadUserIdentifier. A five-string call
        /// goes to the next overload and a six-string call to this one, with no type check on which
        /// string is which.
        /// </summary>
        Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string bearerToken, string projectId, string fileName, string batchId, string uploadUserIdentifier, string nameIdentifier);

        Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string bearerToken, string projectId, string fileName, string batchId, string uploadUserIdentifier);

        /// <summary>
        /// Gets an enumerable of batch objects
        /// </summary>
        /// <param name="bearerToken">Bearer Token</param>
        /// <param name="projectId">Project ID</param>
        /// <param name="queryOptions">OData Query Options</param>
        Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string bearerToken, string projectId, string queryOptions);

        /// <summary>
        /// As in the other families, the extra trailing string selects the nameIdentifier form.
        /// queryOptions stays third in both.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string bearerToken, string projectId, string queryOptions, string nameIdentifier);

        /// <summary>
        /// Takes only the project and no batchId, so the count is requested per project rather than
        /// per batch.
        /// </summary>
        Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string bearerToken, string projectId);

        Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string bearerToken, string projectId, string nameIdentifier);

        /// <summary>
        /// uploadedFiles and deletedFiles are both List&lt;string&gt;, so passing them in reverse
        /// order compiles. batchId is the same parameter name used by the upload-URL, initiate and
        /// publish calls.
        /// </summary>
        Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string bearerToken, string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId);

        Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string bearerToken, string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId, string nameIdentifier);

        // task to initialize the multipart file upload
        Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string bearerToken, string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier, string nameIdentifier);

        /// <summary>
        /// partsCount is the only int in the upload family. It sits between batchId and
        /// uploadUserIdentifier, which keeps the string positions around it fixed.
        /// </summary>
        Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string bearerToken, string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier);

        // task to abort the multipart file upload
        Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadId);

        /// <summary>
        /// Abort takes fileGuid and uploadId, but no uploadGuid and no part list.
        /// </summary>
        Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadId, string nameIdentifier);

        // task to complete the multipart file upload
        Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList);

        /// <summary>
        /// Completion needs fileGuid, uploadGuid and uploadId together, plus the PartETag list.
        /// GetMultipartUploadPartUrlAsync takes uploadGuid, uploadId and a partNumber, so a caller
        /// keeps all three identifiers from initiation through the part uploads to this call.
        /// </summary>
        Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList, string nameIdentifier);

        /// <summary>
        /// Update one or more sheet versions with a json object of updated fields
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string bearerToken, string projectId, UpdateSheetVersionsDelta deltaValues);

        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string bearerToken, string projectId, UpdateSheetVersionsDelta deltaValues, string nameIdentifier);

        /// <summary>
        /// This form takes no bearer token argument. It is distinguished from the forms above
        /// because projectId is followed directly by the delta object.
        /// </summary>
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string projectId, UpdateSheetVersionsDelta deltaValues);

        /// <summary>
        /// Update a collection of sheet versions that match the filter criteria with the provided updated files
        /// </summary>
        Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string bearerToken, string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent);

        Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string bearerToken, string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent, string nameIdentifier);

        /// <summary>
        /// As with UpdateSheetVersionsAsync, the token-less form starts with projectId and then the
        /// typed editedValues, which separates it from the token form by position.
        /// </summary>
        Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent);

        Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string bearerToken, string projectId, string batchId);

        Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string bearerToken, string projectId, string batchId, string nameIdentifier);

        /// <summary>
        /// The three PublishSheetsAsync forms take two, three and four strings, so argument count
        /// alone chooses among them.
        /// </summary>
        Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string projectId, string batchId);

        /// <summary>
        /// Get the current version of the filing cabinet api
        /// </summary>
        Task<FilingCabinetResponseMessage<ApiVersion>> GetApiVersionAsync(string bearerToken, string nameIdentifier);

        /// <summary>
        /// includeDownloadUrl and includeSignature are adjacent bools, so literal true/false
        /// arguments in the wrong order compile. Named arguments keep them straight.
        /// </summary>
        Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string bearer, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature);

        Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string bearer, string nameIdentifier, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature);

        Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature);

        /// <summary>
        /// fileSystemBlockByteSize is a nullable int with no default, so every caller must pass it,
        /// either as a value or explicitly as null. checkPoint is a double.
        /// </summary>
        Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string bearer, string nameIdentifier, string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize);

        Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize);

        Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string bearer, string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize);

        /// <summary>
        /// Takes the same checkPoint and PackageOption as GetPackageAsync, but no queryOptions and
        /// no block size.
        /// </summary>
        Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string bearer, string projectId, double checkPoint, PackageOption option);

        Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string projectId, double checkPoint, PackageOption option);

        Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string bearer, string nameIdentifier, string projectId, double checkPoint, PackageOption option);

        /// <summary>
        /// Takes checkPoint and the nullable block size like GetPackageAsync, but no PackageOption.
        /// </summary>
        Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string bearer, string nameIdentifier, string projectId, double checkPoint, int? fileSystemBlockByteSize);

        Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string bearer, string projectId, double checkPoint, int? fileSystemBlockByteSize);

        Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string projectId, double checkPoint, int? fileSystemBlockByteSize);

        /// <summary>
        /// currentTime is a string here and in GetMultipartUploadPartUrlAsync, while
        /// ExportSheetVersionsPdfAsync takes a DateTimeOffset. Callers therefore supply the text
        /// form themselves for upload URLs.
        /// </summary>
        Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string bearer, string nameIdentifier, string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier);

        Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string bearer, string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier);

        Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier);

        /// <summary>
        /// partNumber is the only non-string parameter, so its position anchors which strings are
        /// uploadGuid, currentTime and uploadId.
        /// </summary>
        Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string bearer, string nameIdentifier, string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber);

        Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string bearer, string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber);

        Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber);

        /// <summary>
        /// currentTime is typed as DateTimeOffset, and the payload is a string. The list carries
        /// the sheet version ids.
        /// </summary>
        Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string bearer, string nameIdentifier, string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime);

        Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string bearer, string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime);

        Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime);
    }
}
