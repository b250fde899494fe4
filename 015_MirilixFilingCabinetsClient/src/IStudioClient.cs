using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;

namespace Mirilix.FilingCabinets.Client
{
    /// <summary>
    /// The calls of StudioClient, which fetches an app-only token for each of them.
    /// </summary>
    public interface IStudioClient
    {
        Task<string> GetBearerToken();
        Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByIdAsync(string cabinetId);
        Task<FilingCabinetResponseMessage<FilingCabinet>> GetFilingCabinetByProjectIdAsync(string projectId, string nameIdentifier);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetSheetVersionsBySheetAsync(string nameIdentifier, string projectId, string sheetId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<SheetVersion>> GetSheetVersionAsync(string nameIdentifier, string projectId, string sheetId, string sheetVersionId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<IEnumerable<Discipline>>> GetSheetsDisciplinesByFilingCabinetAsync(string nameIdentifier, string projectId);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetLatestSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> GetPublishedSheetVersionsByFilingCabinetAsync(string nameIdentifier, string projectId, bool includePdfUrl, int numberOfVersions, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<IEnumerable<Sheet>>> GetSheetsByFilingCabinet(string nameIdentifier, string projectId, int top = 0, int skip = 0);
        Task<FilingCabinetResponseMessage<SheetVersionList>> GetLatestSheetVersionBySheetAsync(string nameIdentifier, string projectId, string sheetId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<SheetVersionList>> GetPublishedSheetVersionBySheetAsync(string nameIdentifier, string projectId, string sheetId, bool includePdfUrl);
        Task<FilingCabinetResponseMessage<bool>> DeleteSheetVersionAsync(string projectId, string sheetVersionId, string nameIdentifier);
        Task<FilingCabinetResponseMessage<bool>> DeleteAllSheetVersionsAsync(string projectId, string queryOptions, string searchContent, string nameIdentifier);
        Task<FilingCabinetResponseMessage<SinglepartUploadFile>> PostFileUploadUrlAsync(string projectId, string fileName, string batchId, string uploadUserIdentifier, string nameIdentifier);
        Task<FilingCabinetResponseMessage<IEnumerable<FileBatchProgress>>> GetBatchesProgressAsync(string projectId, string queryOptions, string nameIdentifier);
        Task<FilingCabinetResponseMessage<GetCompletedBatchCount>> GetCompletedBatchCountAsync(string projectId, string nameIdentifier);
        Task<FilingCabinetResponseMessage<bool>> PostCompleteAsync(string projectId, List<string> uploadedFiles, List<string> deletedFiles, string batchId, string nameIdentifier);
        Task<FilingCabinetResponseMessage<MultipartUploadFile>> PostInitiateMultipartUploadFileAsync(string projectId, string fileName, string batchId, int partsCount, string uploadUserIdentifier, string nameIdentifier);
        Task<FilingCabinetResponseMessage<bool>> AbortMultipartUploadAsync(string projectId, string fileGuid, string uploadId, string nameIdentifier);
        Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUploadAsync(string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList, string nameIdentifier);
        Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersionsAsync(string projectId, UpdateSheetVersionsDelta deltaValues, string nameIdentifier);
        Task<FilingCabinetResponseMessage<SheetVersionList>> UpdateSheetVersionsByFilterAsync(string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent, string nameIdentifier);
        Task<FilingCabinetResponseMessage<bool>> PublishSheetsAsync(string projectId, string batchId, string nameIdentifier);
        Task<FilingCabinetResponseMessage<ApiVersion>> GetApiVersion(string nameIdentifier);
        Task<FilingCabinetResponseMessage<GetTiles>> GetTilesAsync(string nameIdentifier, string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature);
        Task<FilingCabinetResponseMessage<CabinetPackage>> GetPackageAsync(string nameIdentifier, string projectId, string queryOptions, double checkPoint, PackageOption option, int? fileSystemBlockByteSize);
        Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string nameIdentifier, string projectId, double checkPoint, int? fileSystemBlockByteSize);
        Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetCabinetSheetVersionCountAsync(string nameIdentifier, string projectId, double checkPoint, PackageOption option);
        Task<FilingCabinetResponseMessage<string>> GetUploadUrlAsync(string nameIdentifier, string projectId, string uploadGuid, string currentTime, string fileName, string batchId, string uploadUserIdentifier);
        Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrlAsync(string nameIdentifier, string projectId, string uploadGuid, string currentTime, string uploadId, int partNumber);
        Task<FilingCabinetResponseMessage<string>> ExportSheetVersionsPdfAsync(string nameIdentifier, string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime);
    }
}
