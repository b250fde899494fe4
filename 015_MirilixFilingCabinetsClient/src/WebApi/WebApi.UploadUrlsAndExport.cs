/*
 * Adds to the partial WebApi client the calls for cabinet package sizes, upload URLs for
 * single-part and multipart uploads, and PDF export of sheet versions. Each method first parses
 * the project id as a ShortGuid and throws ArgumentException if it does not parse, before any
 * request is sent. It then sends the request through the shared _client and reads the whole body
 * as a string. Finally it passes the response and body to ProviderResponseMessage or
 * ProviderStringResponseMessage, which build the FilingCabinetResponseMessage.
 */
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Misc;

namespace Mirilix.FilingCabinets.Client.WebApi
{
    public partial class WebApi : IWebApi, IDisposable
    {
        public async Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetCabinetPackageSizesAsync(string projectId, double checkPoint, int? fileSystemBlockByteSize = null )
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // The checkpoint is formatted with the invariant culture, so 1.5 is sent as "1.5" and
            // never as "1,5". When fileSystemBlockByteSize is null, the query parameter is still
            // sent, with an empty value.
            var httpResponseMsg = await _client.GetAsync($"api/FilingCabinets/{projectGuid}/packageSizes/{checkPoint.ToString(CultureInfo.InvariantCulture)}?fileSystemBlockByteSize={fileSystemBlockByteSize}");
            var content = await httpResponseMsg.Content.ReadAsStringAsync();
            return ProviderResponseMessage<CabinetPackageSizes>(httpResponseMsg, content);
        }

        private async Task<FilingCabinetResponseMessage<string>> GetUploadUrl(string projectId, string uploadGuid, string fileName, string batchId, string uploadUserIdentifier,  string currentTime)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // fileName is escaped; the other values are placed in the query as given, so a value holding
            // '&', '?' or '#' would split or cut the query.
            var httpResponseMsg = await _client.GetAsync($"api/FilingCabinets/{projectGuid}/UploadUrl?uploadGuid={uploadGuid}&name={Uri.EscapeDataString(fileName ?? string.Empty)}&batchId={batchId}&uploadUserIdentifier={uploadUserIdentifier}&currentTime={currentTime}");
            var content = await httpResponseMsg.Content.ReadAsStringAsync();
            return ProviderStringResponseMessage(httpResponseMsg, content);
        }

        private async Task<FilingCabinetResponseMessage<string>> GetMultipartUploadPartUrl(string projectId, string uploadGuid, string uploadId, int partNumber, string currentTime)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }

            // Asks for the URL of the single part numbered partNumber within the multipart upload
            // named by uploadGuid and uploadId. The caller repeats this once for each part it
            // uploads.
            var httpResponseMsg = await _client.GetAsync($"api/FilingCabinets/{projectGuid}/MultipartUploadPartUrl?uploadGuid={uploadGuid}&uploadId={uploadId}&partNumber={partNumber}&currentTime={currentTime}");
            var content = await httpResponseMsg.Content.ReadAsStringAsync();
            return ProviderStringResponseMessage(httpResponseMsg, content);
        }

        public async Task<FilingCabinetResponseMessage<string>> GetSheetVersionsExportToPdf(string projectId, List<string> sheetVersionIds, DateTimeOffset currentTime)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid projectGuid))
            {
                throw new ArgumentException($"Invalid Project Id: {projectId}");
            }
            // The ids and the client's current time are sent as a UTF-8 ExportSheetVersionsToPdf
            // JSON body rather than in the query, so the id list need not fit in the URL.
            var requestMsgContent = new StringContent(JsonConvert.SerializeObject(new ExportSheetVersionsToPdf() { SheetVersionIds = sheetVersionIds, CurrentTime= currentTime }), Encoding.UTF8,
                JsonContentType);

            var httpResponseMsg = await _client.PostAsync($"api/FilingCabinets/{projectGuid}/Sheets/Versions/Export/Pdf", requestMsgContent);
            var content = await httpResponseMsg.Content.ReadAsStringAsync();
            return ProviderStringResponseMessage(httpResponseMsg, content);
        }
    }
}
