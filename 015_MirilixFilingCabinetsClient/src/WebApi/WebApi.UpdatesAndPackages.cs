/*
 * Sends the filing-cabinet update, publish, tile and package requests of the web API client to the
 * server. Every method first parses the project id as a ShortGuid and throws ArgumentException
 * before any request if parsing fails. It then formats the parsed id into a route and sends the
 * request through the shared _client. The whole body is read as a string, and the raw response and
 * that string go to ProviderResponseMessage, which builds the typed result. Request bodies, where
 * present, are Newtonsoft JSON sent as UTF-8 with JsonContentType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Misc;
using Mirilix.FilingCabinets.Client.Requests;
using Mirilix.FilingCabinets.Client.Responses;
using Newtonsoft.Json;


// ReSharper disable once CheckNamespace
namespace Mirilix.FilingCabinets.Client.WebApi
{
    public partial class WebApi : IWebApi, IDisposable
    {
        #region COMPLETE THE MULTIPART UPLOAD FOR THE FILE
        /// <summary>
        /// Asks the server to finish a multipart upload, identified by file, upload guid and upload
        /// id, from the ETags of its uploaded parts; the bool result comes from
        /// ProviderResponseMessage.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> CompleteMultipartUpload(string projectId, string fileGuid, string uploadGuid, string uploadId, List<PartETag> partsEtagList)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            // The property names of the CompleteMultipartUpload request object become the JSON
            // keys, with partsEtagList serialized as an array.
            var content = new StringContent(JsonConvert.SerializeObject(new CompleteMultipartUpload
            {
                FileGuid = fileGuid,
                UploadGuid = uploadGuid,
                UploadId = uploadId,
                PartsEtagList = partsEtagList
            }), Encoding.UTF8, JsonContentType);

            // The parsed ShortGuid is what gets formatted into the route, not the caller's
            // original projectId text.
            var resource = string.Format("{0}/{1}/CompleteMultipartUpload", "api/FilingCabinets", pid);
            var response = await _client.PostAsync(resource, content);
            var responseString = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<bool>(response, responseString);
        }
        #endregion

        #region Update Sheet Versions using viewer's deltaValue
        /// <summary>
        /// Sends a PATCH that carries only the non-null properties of each sheet-version delta, so
        /// each entry lists just the fields that have values.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<IEnumerable<SheetVersion>>> UpdateSheetVersions(string projectId, UpdateSheetVersionsDelta deltaValues)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            // A null deltaValues or SheetVersions throws here, after the id check; SheetVersions
            // must also support indexing, since the loop reads it by position.
            var valuesTotal = deltaValues.SheetVersions.Count();
            // The outer dictionary serializes to one JSON object with a single "SheetVersions"
            // key, whose array keeps the order of the input list.
            var jsonDictionaryObject = new Dictionary<string, Dictionary<string, object>[]>();
            var arrayValues = new Dictionary<string, object>[valuesTotal];

            // An empty SheetVersions list still sends {"SheetVersions":[]}.
            for (var i = 0; i < valuesTotal; i++)

            {
                var deltaSheetVersion = new Dictionary<string, object>();
                var deltaValue = deltaValues.SheetVersions[i];

                // Properties come from the runtime type of each delta, so a subclass instance
                // contributes its extra properties too.
                foreach (var value in deltaValue.GetType().GetRuntimeProperties())
                {
                    // Null properties are dropped rather than written as JSON null, so a property
                    // cannot be sent as an explicit null; a delta with only one non-null property
                    // serializes as an object with that single key.
                    if (value.GetValue(deltaValue) != null)
                    {
                        deltaSheetVersion.Add(value.Name, value.GetValue(deltaValue));
                    }
                }
                arrayValues[i] = deltaSheetVersion;
            }
            jsonDictionaryObject.Add("SheetVersions", arrayValues);

            var content = new StringContent(JsonConvert.SerializeObject(jsonDictionaryObject), Encoding.UTF8, JsonContentType);

            // PATCH has no shortcut method here, so a request message is built by hand and sent
            // with SendAsync.
            var httpMessage = new HttpRequestMessage(new HttpMethod("PATCH"), string.Format("{0}/{1}/Sheets/Versions/", "api/FilingCabinets", pid))
            {
                Content = content
            };

            var response = await _client.SendAsync(httpMessage);
            var responseString = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<IEnumerable<SheetVersion>>(response, responseString);
        }
        #endregion

        #region Updates Cabinet's Sheet Versions/Files/Bookmarks
        /// <summary>
        /// Sends the edited filter values as JSON in a PATCH body; queryOptions is inserted as-is
        /// after the '?', and searchContent is appended without URL encoding.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<SheetVersionList>> UpdatePublishedSheets(string projectId, SheetVersionUpdateFilterValues editedValues, string queryOptions, string searchContent)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            var content = new StringContent(JsonConvert.SerializeObject(editedValues), Encoding.UTF8, JsonContentType);
            // A null queryOptions or searchContent formats as an empty string, giving for example
            // "?&searchContent=".
            var httpMessage = new HttpRequestMessage(new HttpMethod("PATCH"),
                string.Format("{0}/{1}/Sheets/Versions/Published/?{2}&searchContent={3}",
                    "api/FilingCabinets", pid, queryOptions, searchContent))
            {
                Content = content
            };
            var response = await _client.SendAsync(httpMessage);
            var responseString = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<SheetVersionList>(response, responseString);
        }
        #endregion

        #region Publish Sheet Version
        /// <summary>
        /// Publishes the sheet versions of one batch; batchId goes into the path without
        /// validation.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<bool>> PublishSheetVersion(string projectId, string batchId)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            // An empty string body is sent so the POST still carries the JSON content type.
            var content = new StringContent("", Encoding.UTF8, JsonContentType);

            var response = await _client.PostAsync(string.Format("{0}/{1}/Sheets/Versions/Publish/{2}",
                "api/FilingCabinets", pid, batchId), content);

            var responseString = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<bool>(response, responseString);
        }
        #endregion

        #region Gets Tile metadata for a sheet version
        public async Task<FilingCabinetResponseMessage<GetTiles>> GetSheetsTiles(string projectId, string sheetVersionId, bool includeDownloadUrl, bool includeSignature)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            // The two flags interpolate as "True" or "False" in the query string.
            var response = await _client.GetAsync($"api/FilingCabinets/{pid}/Sheets/Versions/{sheetVersionId}/Tiles?includeDownloadUrl={includeDownloadUrl}&includeSignature={includeSignature}");

            var responseString = await response.Content.ReadAsStringAsync();

            return ProviderResponseMessage<GetTiles>(response, responseString);
        }
        #endregion

        #region Gets cabinet package
        /// <summary>
        /// Requests a cabinet package from a checkpoint; option is written by its enum name and
        /// queryOptions is inserted raw after the '?'.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<CabinetPackage>> DownloadPackage(string projectId, double checkPoint, PackageOption option, string queryOptions, int? fileSystemBlockByteSize)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            // checkPoint is a double formatted with the current culture, and a null
            // fileSystemBlockByteSize yields an empty "fileSystemBlockByteSize=" value.
            var response = await _client.GetAsync(string.Format("{0}/{1}/package/{2}/{3}/?{4}&fileSystemBlockByteSize={5}",
                "api/FilingCabinets", pid, checkPoint, option, queryOptions, fileSystemBlockByteSize));

            var responseString = await response.Content.ReadAsStringAsync();

            return ProviderResponseMessage<CabinetPackage>(response, responseString);
        }
        #endregion

        #region Gets sheetversion count for a cabinet
        /// <summary>
        /// Uses the same checkpoint and option path segments as DownloadPackage, but with no query
        /// string and a count route.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<GetCabinetSheetVersionCount>> GetSheetVersionCount(string projectId, double checkPoint, PackageOption option)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            var response = await _client.GetAsync(string.Format("{0}/{1}/packageSheetVersionCount/{2}/{3}",
                "api/FilingCabinets", pid, checkPoint, option));

            var responseString = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<GetCabinetSheetVersionCount>(response, responseString);
        }
        #endregion

        #region Gets cabinet package sizes
        /// <summary>
        /// Asks for package sizes with a fixed "Delta" query flag; its base route comes from
        /// ApiConstants.CabinetUri rather than the "api/FilingCabinets" literal the other methods
        /// use.
        /// </summary>
        public async Task<FilingCabinetResponseMessage<CabinetPackageSizes>> GetPackagesSizes(string projectId, double checkPoint, int? fileSystemBlockByteSize)
        {
            if (!ShortGuid.TryParse(projectId, out ShortGuid pid))
            {
                throw new ArgumentException(string.Format("Invalid Project Id: {0}", projectId));
            }

            // A null fileSystemBlockByteSize formats as an empty value, as in DownloadPackage.
            var response = await _client.GetAsync(string.Format("{0}/{1}/package/{2}/?Delta&fileSystemBlockByteSize={3}",
                ApiConstants.CabinetUri, pid, checkPoint, fileSystemBlockByteSize));

            var responseString = await response.Content.ReadAsStringAsync();
            return ProviderResponseMessage<CabinetPackageSizes>(response, responseString);
        }
        #endregion
    }
}
