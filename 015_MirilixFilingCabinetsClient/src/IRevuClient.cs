using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;

namespace Mirilix.FilingCabinets.Client
{
    /// <summary>
    /// The calls of RevuClient, which take the caller's bare token.
    /// </summary>
    public interface IRevuClient
    {
        Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string bearerToken, string projectId);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string bearerToken, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string bearerToken, string projectId);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string bearerToken, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string bearerToken, string projectId, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string bearerToken, string projectId, string sheetId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string bearerToken, string projectId, string sheetVersionId);
        Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string bearerToken, string projectId, string queryOptions, string searchContent);
        Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string bearerToken, string projectId, string fileName, string batchId, string uploadUserIdentifier);
        Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string bearerToken, string projectId, string queryOptions = null);
        Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string bearerToken, string projectId);
        Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string bearerToken, string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId);
        Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string bearerToken, string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier);
        Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadId);
        Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string bearerToken, string projectId, string fileGuid, string uploadGuid, string uploadId, List<Requests.PartETag> partsEtagList);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string bearerToken, string projectId, UpdateSheetVersionsDelta deltaValues);
        Task<Responses.FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string bearerToken, string projectId, Requests.SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent);
        Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string bearerToken, string projectId, string batchId);
        Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string bearerToken, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature);
        Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string bearerToken, string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize);
        Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string bearerToken, string projectId, double checkPoint, int? fileSystemBlockByteSize);
        Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string bearerToken, string projectId, double checkPoint, PackageOption option);
        Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string bearerToken, string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier);
        Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string bearerToken, string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber);
        Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string bearerToken, string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime);
    }
}
