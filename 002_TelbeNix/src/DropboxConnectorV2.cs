/*
 * Implements a cloud connector against the Dropbox v2 HTTP API, turning listing, metadata,
 * download, upload, folder-creation and delete calls into POST requests. Each operation first
 * builds an HttpRequestInfo through the private builders, which all start from GetConnectionData
 * so every request carries the bearer token from the OAuthToken given to the constructor. The
 * request is then passed to an IConnectorExecutor, and the JSON reply is deserialized into DTOs
 * that become DropboxDirectory or DropboxFile objects for the caller's completion callback.
 * Several helpers (GetMetadata, GetFileToDownload) read a local that the executor's success
 * callback sets, so they depend on the executor having run that callback before Execute returns.
 * Downloads and uploads run their whole multi-request sequence inside one executor action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TelbeNix.OAuth;
using System.Threading;
using Newtonsoft.Json;

namespace TelbeNix
{
    public class DropboxConnectorV2 : ICloudConnector
    {
        private const string DROPBOX_API_VERSION = "2";
        private const string DROPBOX_API_URL = "https://api.dropbox.com/";
        private const string DROPBOX_API_CONTENT_URL = "https://content.dropboxapi.com/";

        private const string CONTENT_TYPE = "Content-Type";
        private const string CONTENT_TYPE_JSON = "application/json";
        private const string CONTENT_TYPE_OCTET = "application/octet-stream";

        /// <summary>
        /// Content endpoints take their JSON arguments in this header because the request or
        /// response body is the raw file bytes.
        /// </summary>
        private const string DROPBOX_API_ARG = "Dropbox-API-Arg";

        private const string AUTHORIZATION = "Authorization";
        private const string BEARER = "Bearer {0}";

        private const string DELETED = "deleted";
        private const string FOLDER = "folder";
        private const string FILE = "file";

        /// <summary>
        /// The RPC endpoints (api host) take a JSON body; the content endpoints (content host) take
        /// arguments in the Dropbox-API-Arg header instead.
        /// </summary>
        private readonly string DropboxMetadataUrl = "https://api.dropbox.com/2/files/get_metadata";
        private readonly string DropboxListFilesUrl = "https://api.dropbox.com/2/files/list_folder";
        private readonly string DropboxFilesGetUrl = "https://content.dropboxapi.com/2/files/download";
        private readonly string DropboxUploadUrl = "https://content.dropboxapi.com/2/files/upload";
        private readonly string DropboxUploadSessionStartUrl = "https://content.dropboxapi.com/2/files/upload_session/start";
        private readonly string DropboxUploadSessionAppendV2Url = "https://content.dropboxapi.com/2/files/upload_session/append_v2";
        private readonly string DropboxUploadSessionFinishUrl = "https://content.dropboxapi.com/2/files/upload_session/finish";
        private readonly string DropboxCreateFolderUrl = "https://api.dropbox.com/2/files/create_folder";
        private readonly string DropboxDeleteUrl = "https://api.dropbox.com/2/files/delete";

        /// <summary>
        /// Read on every request by GetConnectionData, so it must be non-null before any public
        /// operation is called.
        /// </summary>
        private OAuthToken m_oToken;
        /// <summary>
        /// Shared executor for single requests; the download and chunked-upload paths instead
        /// create fresh executors from ConnectorExecutorFactory for their nested requests.
        /// </summary>
        private IConnectorExecutor m_oExecutor;
               
        #region CreateRequestInfos
        /// <summary>
        /// Builds a get_metadata request whose JSON body names the path; used by GetFile and by
        /// GetMetadata to learn an entry's tag and size.
        /// </summary>
        private HttpRequestInfo GetMetadataRequestInfo(string pPath, CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_JSON);
            oConn.Body = DropboxUtilities.GetPathValueForHttpRequest(pPath);

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxMetadataUrl, Method = "POST" };
        }

        /// <summary>
        /// Posts to the same get_metadata endpoint as GetMetadataRequestInfo; DownloadFile uses the
        /// reply only to find the file's size before the real download request is built.
        /// </summary>
        private HttpRequestInfo GetFileToDownloadRequestInfo(string pPath, CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_JSON);
            oConn.Body = DropboxUtilities.GetPathValueForHttpRequest(pPath);

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxMetadataUrl, Method = "POST" };
        }

        /// <summary>
        /// Builds the download request. The path goes into the Dropbox-API-Arg header rather than
        /// the body, and the size from the earlier metadata lookup is stored with the callback so
        /// the executor can report progress against a known total.
        /// </summary>
        private HttpRequestInfo GetDownloadFileRequestInfo(string pPath, ICloudFile pFileToDownload, CancellationToken pToken, Action<DownloadEventArgs> pDownloadCallback)
        {
            ConnectionData oConn = GetConnectionData(pToken);

            string strArgs = DropboxUtilities.GetPathValueForHttpRequest(pPath);
            strArgs = WebUtilities.ConvertUnicodeForHeaderValue(strArgs);

            // If special Unicode characters are in the header, they will be sent in Hexidecimal.
            oConn.Headers.Add(DROPBOX_API_ARG, strArgs);
            oConn.FileSize = pFileToDownload.Size;
            oConn.DownloadCallback = pDownloadCallback;

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxFilesGetUrl, Method = "POST" };
        }

        /// <summary>
        /// Builds a list_folder request for an already cleaned path, in the same JSON-body form as
        /// the metadata request.
        /// </summary>
        private HttpRequestInfo GetDirectoryContentsRequestInfo(string pPath, CancellationToken pToken)
        {            
            ConnectionData oConn = GetConnectionData(pToken);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_JSON);
            oConn.Body = DropboxUtilities.GetPathValueForHttpRequest(pPath);

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxListFilesUrl, Method = "POST" };
        }

        /// <summary>
        /// The JSON body names the full path of the folder to create, which the caller has already
        /// combined from parent path and name.
        /// </summary>
        private HttpRequestInfo GetCreateFolderRequestInfo(string pPath, CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_JSON);
            oConn.Body = DropboxUtilities.GetPathValueForHttpRequest(pPath);
            
            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxCreateFolderUrl, Method = "POST" };
        }

        /// <summary>
        /// Used for both files and folders, since the same delete endpoint removes either.
        /// </summary>
        private HttpRequestInfo GetDeleteFileRequestInfo(string pPath, CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_JSON);
            oConn.Body = DropboxUtilities.GetPathValueForHttpRequest(pPath);

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxDeleteUrl, Method = "POST" };
        }

        /// <summary>
        /// Builds a single-request upload whose Dropbox-API-Arg header holds the destination path;
        /// the file bytes are attached later by UploadFile through UploadFileStream.
        /// </summary>
        private HttpRequestInfo GetUploadFileRequestInfo(string pPath, CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);
            string strArgs = DropboxUtilities.GetUploadArgs(pPath);

            // If special Unicode characters are in the header, they will be sent in Hexidecimal.
            strArgs = WebUtilities.ConvertUnicodeForHeaderValue(strArgs);
            
            oConn.Headers.Add(DROPBOX_API_ARG, strArgs);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_OCTET);

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxUploadUrl, Method = "POST" };
        }

        /// <summary>
        /// Starts an upload session; the first chunk of the file is sent with this request through
        /// the stream UploadFile attaches afterwards.
        /// </summary>
        private HttpRequestInfo GetStartUploadSessionRequestInfo(CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);
            // The literal close:false keeps the session open so append_v2 calls can follow.
            oConn.Headers.Add(DROPBOX_API_ARG, "{\"close\": false}");
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_OCTET);
            oConn.Body = null;

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxUploadSessionStartUrl, Method = "POST" };
        }

        /// <summary>
        /// Builds one append_v2 request for the session at the given byte offset; ChunkUpload
        /// creates a new one of these for every chunk.
        /// </summary>
        private HttpRequestInfo GetAppendUploadSessionRequestInfo(string pSessionId, long pOffset, CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);
            string strArgs = DropboxUtilities.GetAppendUploadArgs(pSessionId, pOffset);
            // Only the session id and offset go in these arguments and no path is involved, so
            // unlike the upload and finish builders the value is not run through
            // ConvertUnicodeForHeaderValue.
            oConn.Headers.Add(DROPBOX_API_ARG, strArgs);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_OCTET);

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxUploadSessionAppendV2Url, Method = "POST" };
        }

        /// <summary>
        /// Builds the finish request that commits the session to pPath; pOffset must equal the
        /// total bytes sent, otherwise the commit does not line up with the appended data.
        /// </summary>
        private HttpRequestInfo GetFinishUploadSessionRequestInfo(string pPath, long pOffset, string pSessionId, CancellationToken pToken)
        {
            ConnectionData oConn = GetConnectionData(pToken);

            string strArgs = DropboxUtilities.GetFinishUploadArgs(pSessionId, pPath, pOffset);

            // If special Unicode characters are in the header, they will be sent in Hexidecimal.
            strArgs = WebUtilities.ConvertUnicodeForHeaderValue(strArgs);
            
            oConn.Headers.Add(DROPBOX_API_ARG, strArgs);
            oConn.Headers.Add(CONTENT_TYPE, CONTENT_TYPE_OCTET);
            oConn.Body = null;

            return new HttpRequestInfo() { ConnectionData = oConn, Url = DropboxUploadSessionFinishUrl, Method = "POST" };
        }
        #endregion

        /// <summary>
        /// Every request builder starts here, so each request gets its own header dictionary
        /// holding the Authorization header. Builders then use Dictionary.Add, which throws if the
        /// same header name is added twice to one request.
        /// </summary>
        private ConnectionData GetConnectionData(CancellationToken pToken)
        {
            Dictionary<string, string> oHeaders = new Dictionary<string, string>();            
            // The token is read at call time, so a token object updated in place is picked up by
            // the next request.
            string strAuthValue = string.Format(BEARER, m_oToken.Token);
            oHeaders.Add(AUTHORIZATION, strAuthValue);

            // ShouldAuthenticate is false because the bearer header added above already carries
            // the credentials.
            ConnectionData oConn = new ConnectionData() { CancelToken = pToken, Headers = oHeaders, ShouldAuthenticate = false};

            return oConn;
        }
                        
        /// <summary>
        /// Exposes the shared executor passed to the constructor; the download and chunked-upload
        /// paths also use executors taken from ConnectorExecutorFactory.
        /// </summary>
        public IConnectorExecutor Executor
        {
            get
            {
                return m_oExecutor;
            }
        }

        /// <summary>
        /// Stores the token and executor without checks; a null token only fails later, when
        /// GetConnectionData reads it.
        /// </summary>
        public DropboxConnectorV2(OAuthToken pToken, IConnectorExecutor pExecutor)
        {
            m_oToken = pToken;
            m_oExecutor = pExecutor;
        }

        /// <summary>
        /// These three tests compare the metadata tag exactly, so any other tag value matches none
        /// of them and the callers' if/else chains then skip that entry.
        /// </summary>
        private static bool IsDeleted(ItemMetadataResponseDto pMetaData)
        {
            return pMetaData.Tag == DELETED;
        }

        private static bool IsFolder(ItemMetadataResponseDto pMetaData)
        {
            return pMetaData.Tag == FOLDER;
        }

        private static bool IsFile(ItemMetadataResponseDto pMetaData)
        {
            return pMetaData.Tag == FILE;
        }

        /// <summary>
        /// Resolves a path of unknown kind by fetching its metadata first, then calling
        /// GetDirectory or GetFile with the same path, so a folder or file costs two requests. A
        /// tag that is not deleted, folder or file gets no callback at all.
        /// </summary>
        public void GetEntity(string pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            int err = 0;
            string message = string.Empty;
            // The lambda only records the executor's error code and text; pFailed is called once,
            // below, instead of inside the request.
            ItemMetadataResponseDto pMetaData = GetMetadata(pEntity, (int code, string error) =>
            {
                err = code;
                message = error;
            }, pToken);

            // On cancellation err and message keep their starting values unless the request also
            // failed, so the caller can receive code 0 with an empty message.
            if (pMetaData == null || pToken.IsCancellationRequested)
            {
                pFailed(err, message);
                return;
            }

            if (IsDeleted(pMetaData))
            {                
                pFailed(404, "File Not Found");
            }
            else if (IsFolder(pMetaData))
            {
                // The casts reuse the caller's Action<ICloudEntry> for the typed directory and
                // file overloads, so the caller receives the final entry rather than the metadata.
                GetDirectory(pEntity, (Action<ICloudDirectory>)pComplete, pFailed, pToken);
            }
            else if (IsFile(pMetaData))
            {                
                GetFile(pEntity, (Action<ICloudFile>)pComplete, pFailed, pToken);
            }
        }

        /// <summary>
        /// Delegates to the string overload using the entry's FullPath.
        /// </summary>
        public void GetEntity(ICloudEntry pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            GetEntity(pEntity.FullPath, pComplete, pFailed, pToken);
        }

        /// <summary>
        /// Turns a list_folder reply into a DropboxDirectory holding its immediate children and
        /// passes it to pComplete. The reply is first read as a DropboxError; a non-empty Error
        /// reports failure with the HTTP status, otherwise the same text is read as a listing.
        /// Exceptions are caught, so parse failures reach pFailed, with -1 when no
        /// CloudConnectorException code exists, instead of escaping to the executor.
        /// </summary>
        private static void GetDirectoryAndContentsFromResponse(string pPath, ConnectionResponse pResponse, Action<ICloudEntry> pComplete, Action<int, string> pFailed, string pCleanedFolder, CancellationToken pToken, bool pConcatPath)
        {
            try
            {
                pPath = DropboxUtilities.CleanPathForDropboxServer(pPath);

                // The same response text is deserialized twice: once against the error shape to
                // spot failures, and again below as the listing.
                DropboxError oDropboxError = JsonConvert.DeserializeObject<DropboxError>(pResponse.Response);
                if (!string.IsNullOrEmpty(oDropboxError.Error))
                {
                    if(pFailed != null)
                    {
                        WebUtilities.ExecuteFailedCallback(pResponse.StatusCode, oDropboxError.Error, pFailed);
                    }                  
                }
                else
                {                    
                    FilesListFolderResponseDto pEntry = JsonConvert.DeserializeObject<FilesListFolderResponseDto>(pResponse.Response);
                    if (pEntry != null)
                    {
                        // The directory itself gets a default date and empty revision because the
                        // listing reply carries only its children's metadata.
                        DropboxDirectory oDropboxDirectory = CreateDropboxDirectory(pPath, new DateTime(), string.Empty);
                        // If cancellation stops PopulateDropboxDirectory early, the partly filled
                        // directory is still passed to pComplete below.
                        PopulateDropboxDirectory(oDropboxDirectory, pEntry.Entries, pToken, pFailed, pCleanedFolder);
                        if (pComplete != null)
                            pComplete(oDropboxDirectory);
                    }
                }   
            }
            catch (CloudConnectorException pException)
            {
                if(pFailed != null)
                {
                    pFailed(pException.Code, pException.ToString());
                }
            }
            catch (Exception pException)
            {
                if(pFailed != null)
                {
                    pFailed(-1, pException.ToString());
                }
            }
        }

        /// <summary>
        /// Turns a get_metadata reply into a DropboxFile for GetFile. As with listings, an error
        /// body goes to pFailed with the HTTP status, and exceptions are mapped to the exception
        /// code or -1. A deleted tag reports 404, while a folder tag calls neither callback.
        /// </summary>
        private static void GetDropboxFileFromResponse(string pPath, ConnectionResponse pResponse, Action<ICloudEntry> pComplete, Action<int, string> pFailed, string pCleanedFolder, CancellationToken pToken, bool pConcatPath)
        {
            try
            {
                DropboxError oDropboxError = JsonConvert.DeserializeObject<DropboxError>(pResponse.Response);
                if (!string.IsNullOrEmpty(oDropboxError.Error))
                {
                    if(pFailed != null)
                    {
                        WebUtilities.ExecuteFailedCallback(pResponse.StatusCode, oDropboxError.Error, pFailed);
                    }                 
                }
                else
                {
                    ItemMetadataResponseDto pEntry = JsonConvert.DeserializeObject<ItemMetadataResponseDto>(pResponse.Response);
                    if (pEntry != null)
                    {
                        if (IsDeleted(pEntry))
                        {
                            pFailed(404, "File Not Found");
                        }
                        else if (IsFolder(pEntry))
                        {
                            //Something bad happened
                        }
                        else if (IsFile(pEntry))
                        {
                            // Path comes from the caller (GetFile passes the directory part of the
                            // requested path) rather than from PathDisplay, so it keeps the
                            // caller's casing while Name uses the server's display name.
                            DropboxFile oDropboxFile = new DropboxFile()
                            {
                                Name = Path.GetFileName(pEntry.PathDisplay),
                                Path = pPath,
                                Modified = DropboxUtilities.GetDropboxV2DateTime(pEntry.ServerModified).ToLocalTime(),
                                Size = pEntry.Size,
                                Revision = pEntry.Revision
                            };

                            if (pComplete != null)
                                pComplete(oDropboxFile);
                        }
                    }
                }
            }
            catch (CloudConnectorException pException)
            {
                if(pFailed != null)
                {
                    pFailed(pException.Code, pException.ToString());
                }
            }
            catch (Exception pException)
            {
                if(pFailed != null)
                {
                    pFailed(-1, pException.ToString());
                }
            }
        }

        /// <summary>
        /// Cleans the folder path once and uses the cleaned form both for the request and as the
        /// base that child directory names are stripped against.
        /// </summary>
        private void GetDirectory(string pFolder, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            string cleanedFolder = DropboxUtilities.CleanPathForDropboxServer(pFolder);

            HttpRequestInfo pInfo = GetDirectoryContentsRequestInfo(cleanedFolder, pToken);

            // Transport or HTTP failures arrive through the second lambda; errors inside a
            // successful reply body are handled by GetDirectoryAndContentsFromResponse.
            m_oExecutor.Execute(pInfo.Url,
                (conn, response) =>
                    GetDirectoryAndContentsFromResponse(cleanedFolder, response, (ICloudEntry complete) =>
                    {
                        // GetDirectoryAndContentsFromResponse only ever completes with a
                        // DropboxDirectory, so this type check filters nothing in practice and
                        // exists to adapt to the typed callback.
                        if (complete is ICloudDirectory)
                        {
                            pComplete(complete as ICloudDirectory);
                        }
                    }, pFailed, cleanedFolder, pToken, false),
                (conn, errorCode, errorString) =>
                    {
                        if(pFailed != null)
                        pFailed(errorCode, errorString);
                    },
                pInfo.ConnectionData, pInfo.Method, new DropboxResponseTranslator());
            }

        /// <summary>
        /// Lists the root by sending an empty path through the same listing flow as any other
        /// folder.
        /// </summary>
        public void GetRootDirectory(Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            GetDirectory(string.Empty, pComplete, pFailed, pToken);
        }

        /// <summary>
        /// Builds the listed directory itself; Size is fixed at 0 and Path comes from
        /// GetCloudDirectoryPath, while Name is the last segment from StripFolder.
        /// </summary>
        private static DropboxDirectory CreateDropboxDirectory(string pPath, DateTime pModified, string pRevision)
        {
            DropboxDirectory oDropboxDirectory = new DropboxDirectory()
            {
                Name = WebUtilities.StripFolder(pPath),
                Modified = pModified,
                Path = DropboxUtilities.GetCloudDirectoryPath(pPath),
                Revision = pRevision,
                Size = 0
            };

            return oDropboxDirectory;
        }
        
        /// <summary>
        /// Builds a child folder from a listing entry; Path is the parent part of PathDisplay,
        /// which AccountForCaseChangingInPath has already rewritten, and Modified stays at the
        /// default DateTime.
        /// </summary>
        private static DropboxDirectory CreateSubDropboxDirectory(ItemMetadataResponseDto pEntry, string pCleanedFolder)
        {
            DropboxDirectory oDropboxDirectory = new DropboxDirectory()
            {                
                Name = WebUtilities.StripFolder(pCleanedFolder, pEntry.PathDisplay, true, false, false),
                Path = Path.GetDirectoryName(pEntry.PathDisplay),
                Modified = new DateTime(),
                Revision = pEntry.Revision
            };

            return oDropboxDirectory;
        }

        /// <summary>
        /// The server timestamp is parsed by GetDropboxV2DateTime and converted to the machine's
        /// local time zone, so the same file can show different Modified values on machines in
        /// different zones.
        /// </summary>
        private static DropboxFile CreateDropboxFile(ItemMetadataResponseDto pEntry)
        {
            DropboxFile oDropboxFile = new DropboxFile()
            {                
                Name = Path.GetFileName(pEntry.PathDisplay),
                Path = Path.GetDirectoryName(pEntry.PathDisplay),
                Modified = DropboxUtilities.GetDropboxV2DateTime(pEntry.ServerModified).ToLocalTime(),
                Size = pEntry.Size,
                Revision = pEntry.Revision
            };

            return oDropboxFile;
        }

        /// <summary>
        /// Adds one entry per listed file or folder to pDir.Entries in reply order. A cancel check
        /// before each entry returns at once and leaves the entries added so far. A deleted entry
        /// calls the not-found error for that entry but the loop goes on, so pFailed can fire
        /// several times alongside a later pComplete.
        /// </summary>
        private static void PopulateDropboxDirectory(DropboxDirectory pDir, List<ItemMetadataResponseDto> pContents, CancellationToken pToken, Action<int, string> pFailed, string pCleanedFolder)
        {
            // Create contents (directories)
            foreach (ItemMetadataResponseDto pEntry in pContents)
            {
                // Have the user cancelled
                if (WebUtilities.CheckCancelToken(pToken))
                {
                    //Leave
                    return;
                }

                // Runs before the tag checks, so the rewrite applies to every entry, deleted ones
                // included.
                AccountForCaseChangingInPath(pDir, pEntry);

                if (IsDeleted(pEntry))
                {
                    WebUtilities.FileNotFoundError(pFailed);
                }
                else if (IsFolder(pEntry))
                {
                    DropboxDirectory pDropboxDirectory = CreateSubDropboxDirectory(pEntry, pCleanedFolder);
                    pDir.Entries.Add(pDropboxDirectory);
                }
                else if (IsFile(pEntry))
                {
                    DropboxFile pDropboxFile = CreateDropboxFile(pEntry);
                    pDir.Entries.Add(pDropboxFile);
                }
            }
        }
            
        /// <summary>
        /// Rebuilds PathDisplay from pDir.FullPath and the entry's file name, so children use the
        /// casing of the directory as it was opened. For example, an entry listed under a folder
        /// spelled PHOTOS, inside a directory opened as Photos, takes the Photos spelling and only
        /// its own name comes from the server.
        /// </summary>
        private static void AccountForCaseChangingInPath(DropboxDirectory pDir, ItemMetadataResponseDto pEntry)
        {
            string strFilename = Path.GetFileName(pEntry.PathDisplay);
            // This mutates the DTO in place, and CreateSubDropboxDirectory and CreateDropboxFile
            // read the rewritten value afterwards.
            pEntry.PathDisplay = Path.Combine(pDir.FullPath, strFilename);
        }

        /// <summary>
        /// Lists the directory again by its FullPath; the directory object passed in is not
        /// updated, and a new one is built.
        /// </summary>
        public void GetDirectory(ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            GetDirectory(pDirectory.FullPath, pComplete, pFailed, pToken);
        }

        /// <summary>
        /// Delegates to the string overload, which fetches fresh metadata for the file's FullPath.
        /// </summary>
        public void GetFile(ICloudFile pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            GetFile(pFile.FullPath, pComplete, pFailed, pToken);
        }

        /// <summary>
        /// Fetches metadata for one path and hands it to GetDropboxFileFromResponse together with
        /// the directory part of the path.
        /// </summary>
        public void GetFile(string pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
        {
            HttpRequestInfo pInfo = GetMetadataRequestInfo(pFile, pToken);

            // Parsing gets CancellationToken.None, so once the reply has arrived, cancellation no
            // longer stops the file object from being built.
            m_oExecutor
                .Execute(pInfo.Url,
                    (conn, response) =>
                        GetDropboxFileFromResponse(Path.GetDirectoryName(pFile), response, (ICloudEntry complete) =>
                        {
                            if (complete is ICloudFile)
                            {
                                pComplete(complete as ICloudFile);
                            }
                        }, pFailed, string.Empty, CancellationToken.None, true),
                    (conn, code, error) =>     
                        {
                            if(pFailed != null)
                                pFailed(code, error);
                        },
                    pInfo.ConnectionData, pInfo.Method, new DropboxResponseTranslator());
        }

        /// <summary>
        /// Downloads a dropbox file to the given save location.
        /// </summary>
        public void DownloadFile(ICloudFile pFile, string pSaveLocation, Action<DownloadEventArgs> pDownloadCallback, Action pComplete, Action<int, string> pError, CancellationToken pToken)
        {
            // DownloadFile prepares the local target before any network call, then does two
            // sequential requests inside one executor action: a metadata lookup for the size, then
            // the download itself.
            string pPath = pFile.FullPath;
            string pDirectory = Path.GetDirectoryName(pSaveLocation);

            // Creates the missing target folder so the download can write the file.
            if (!Directory.Exists(pDirectory))
            {
                Directory.CreateDirectory(pDirectory);
            }

            // Any existing file at the target is deleted up front, so a failed download leaves no
            // file rather than the old one.
            if (File.Exists(pSaveLocation))
                File.Delete(pSaveLocation);

            // Built on the calling thread, but sent only inside the executor action below.
            HttpRequestInfo fileToDownloadRequest = GetFileToDownloadRequestInfo(pPath, pToken);
            
            // Call executor execute to execute on proper thread.
            m_oExecutor.Execute(() =>
            {
                // GetFileToDownload blocks on its own executor and returns null after reporting
                // through pError, so the download is skipped when the metadata lookup fails or the
                // path is not a file.
                ICloudFile pFileToDownload = GetFileToDownload(pPath, fileToDownloadRequest, pError, pToken);

                if (pFileToDownload != null)
                {
                    HttpRequestInfo downloadRequest = GetDownloadFileRequestInfo(pPath, pFileToDownload, pToken, pDownloadCallback);
                    DownloadFileInternal(pPath, downloadRequest, pSaveLocation, pFileToDownload, pComplete, pError, pToken);
                }
            });            
        }

        /// <summary>
        /// Streams the download to pSaveLocation with a new executor from the factory. On failure
        /// any partial file is deleted before pError runs, so the caller never sees a half-written
        /// file at that path.
        /// </summary>
        private void DownloadFileInternal(string pPath, HttpRequestInfo pDownloadRequest, string pSaveLocation, ICloudFile pFileToDownload, Action pComplete, Action<int, string> pError, CancellationToken pToken)
        {
            ConnectionData pConn = pDownloadRequest.ConnectionData;
            // A separate executor is created here rather than using m_oExecutor, which is already
            // running the enclosing DownloadFile action.
            IConnectorExecutor pExecutor = ConnectorExecutorFactory.Factory.CreateExecutor();

            pExecutor.ExecuteDownload(pDownloadRequest.Url, pSaveLocation, pConn,
            (IConnection conn, ConnectionResponse response) =>
            {
                if (pComplete != null)
                    pComplete();
            },
            (IConnection conn, int errorCode, string errorString) =>
            {
                if (File.Exists(pSaveLocation))
                    File.Delete(pSaveLocation);

                if (pError != null)
                {
                    pError(errorCode, errorString);
                }
            },
            pDownloadRequest.Method, null);
        }

        /// <summary>
        /// Performs the metadata lookup for DownloadFile and returns the parsed file, or null on
        /// any failure. The result is captured from the success callback and read after Execute
        /// returns.
        /// </summary>
        private ICloudFile GetFileToDownload(string pPath, HttpRequestInfo pRequest, Action<int, string> pError, CancellationToken pToken)
        {
            ConnectionData pConn = pRequest.ConnectionData;
            // Stays null unless the success callback has run and parsed a file by the time Execute
            // returns.
            ICloudFile pFile = null;
            IConnectorExecutor pExecutor = ConnectorExecutorFactory.Factory.CreateExecutor();

            pExecutor.Execute(pRequest.Url,
                (conn, response) =>
                {
                    pFile = GetDropboxFileFromResponse(response, pError);
                },

                (conn, code, error) =>
                {
                    string strError = string.Format("Error ({0}): {1}", code, error);
                    if (pError != null)
                        pError(code, error);
                },
            pConn, pRequest.Method, null);

            return pFile;
        }

        /// <summary>
        /// Only Name, set to the full display path, and Size are filled in, since the download
        /// needs only the size. An error body or a folder tag returns null and calls pError.
        /// </summary>
        private static DropboxFile GetDropboxFileFromResponse(ConnectionResponse pResponse, Action<int, string> pError)
        {
            DropboxError oDropboxError = JsonConvert.DeserializeObject<DropboxError>(pResponse.Response);
            if (!string.IsNullOrEmpty(oDropboxError.Error))
            {
                WebUtilities.ExecuteFailedCallback(pResponse.StatusCode, oDropboxError.Error, pError);
            }
            else
            {
                ItemMetadataResponseDto pEntry = JsonConvert.DeserializeObject<ItemMetadataResponseDto>(pResponse.Response);
                if (pEntry != null)
                {
                    if (IsFolder(pEntry))
                    {
                        WebUtilities.FileNotFoundError(pError);
                    }
                    else if (IsDeleted(pEntry))
                    {
                        WebUtilities.FileNotFoundError(pError);
                    }
                    else if (IsFile(pEntry))
                    {
                        DropboxFile pDropboxFile = new DropboxFile()
                        {
                            Name = pEntry.PathDisplay,
                            Size = pEntry.Size
                        };

                        return pDropboxFile;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uploads a local file to pParentDirectory under pFileName inside an executor action.
        /// Files up to 4194304 bytes (4 * 1024 * 1024) go in one upload request; larger ones start
        /// a session, append the rest in chunks and finish. On success pComplete receives the raw
        /// response text, and failures reach pError, mostly with code 409.
        /// </summary>
        public void UploadFile(ICloudEntry pParentDirectory, string pFileName, string pLocalFile, Action<UploadEventArgs> pUploadCallback, Action<string> pComplete, Action<int, string> pError, CancellationToken pToken)
        {
            // The size is read before the action is queued and decides the path; the stream's own
            // Length is what the requests use later.
            long lnSize = new FileInfo(pLocalFile).Length;

            // Exactly 4194304 bytes still takes the single-request path; 4194305 bytes uses a
            // session.
            bool blnFileIsSmall = lnSize <= 4194304; //4MB

            // Call executor execute to execute on proper thread.
            m_oExecutor.Execute(() =>
            {
                // The stream stays open for the whole upload, including ChunkUpload, which is
                // called from inside this block and reads the same stream.
                using (FileStream oFileStream = File.Open(pLocalFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    long lnBytesUploaded = 0;

                    if (blnFileIsSmall)
                    {
                        string pFilePath = Path.Combine(pParentDirectory.FullPath, pFileName);
                        HttpRequestInfo pRequest = GetUploadFileRequestInfo(pFilePath, pToken);
                        pRequest.ConnectionData.UploadCallback = pUploadCallback;
                        pRequest.ConnectionData.UploadFileStream = oFileStream;
                        pRequest.ConnectionData.FileSize = oFileStream.Length;
                        // The whole file is one chunk, and the cast to int is safe because this
                        // path only runs for files of at most 4194304 bytes.
                        pRequest.ConnectionData.UploadChunkSize = (int)oFileStream.Length;

                        // Cancellation is reported through pError first, and then the exception
                        // leaves the action, so the caller hears about it even if the executor
                        // swallows the exception.
                        if (pToken.IsCancellationRequested)
                        {
                            pError(0, "The operation was canceled.");
                            throw new OperationCanceledException();
                        }

                        // Chunk index 0 with lnBytesUploaded starting at 0 sends the file from its
                        // first byte.
                        UploadResponse pChunkResponse = ChunkUploader.UploadChunk(pRequest.Url, pRequest.ConnectionData, ref lnBytesUploaded, 0, pRequest.Method);
                        // A null response is reported as 409 with a fixed message, because there
                        // is no body to translate.
                        if (pChunkResponse == null)
                        {
                            pError(409, "Unable to upload file");
                        }
                        else
                        {
                            if (pChunkResponse.IsError)
                            {
                                DropboxResponseTranslator pDropboxTranslator = new DropboxResponseTranslator();
                                string error = pDropboxTranslator.GetErrorMessageFromResponse(pChunkResponse.Message);
                                pError(409, error);
                            }
                            else
                            {
                                // The success payload is passed on as returned, without being
                                // parsed.
                                pComplete(pChunkResponse.Message);
                            }
                        }
                    }
                    else
                    {
                        // Start session
                        HttpRequestInfo pStartUploadSessionRequest = GetStartUploadSessionRequestInfo(pToken);
                        pStartUploadSessionRequest.ConnectionData.UploadCallback = pUploadCallback;
                        pStartUploadSessionRequest.ConnectionData.UploadFileStream = oFileStream;
                        pStartUploadSessionRequest.ConnectionData.FileSize = oFileStream.Length;
                        // The start request carries the first 4194304-byte chunk, and ChunkUpload
                        // copies this chunk size to every append request.
                        pStartUploadSessionRequest.ConnectionData.UploadChunkSize = 4194304;

                        if (pToken.IsCancellationRequested)
                        {
                            pError(0, "The operation was canceled.");
                            throw new OperationCanceledException();
                        }

                        UploadResponse pChunkResponse = ChunkUploader.UploadChunk(pStartUploadSessionRequest.Url, pStartUploadSessionRequest.ConnectionData, ref lnBytesUploaded, 0, pStartUploadSessionRequest.Method);

                        // A start response that is an error or has no session info is reported
                        // with 409, as on the single-request path.
                        if (!pChunkResponse.IsError)
                        {
                            // The reply's session id is needed by every later append and by the
                            // finish request; without it the upload cannot continue.
                            StartUploadSessionResponseDto pStartSessionInfo = JsonConvert.DeserializeObject<StartUploadSessionResponseDto>(pChunkResponse.Message);

                            if (pStartSessionInfo != null)
                            {
                                string pFilePath = Path.Combine(pParentDirectory.FullPath, pFileName);
                                // lnBytesUploaded now holds the bytes sent with the start request,
                                // so the appends continue from that offset.
                                ChunkUpload(lnBytesUploaded, pFilePath, pLocalFile, pStartSessionInfo, pStartUploadSessionRequest.ConnectionData, pComplete, pError, pToken);
                            }
                            else
                            {
                                pError(409, "Unable to upload file");
                            }
                        }
                        else
                        {
                            pError(409, new DropboxResponseTranslator().GetErrorMessageFromResponse(pChunkResponse.Message));
                        }
                    }
                }
            });
        }

        // 4MB chunks
        private void ChunkUpload(long bytesUploaded, string pFilePath, string pLocalFile, StartUploadSessionResponseDto pStartSessionInfo, ConnectionData pConnData, Action<string> pComplete, Action<int, string> pError, CancellationToken pToken)
        {
            // Counts chunks after the one sent with the start request.
            int iChunkNum = 1;
            // The size is read from disk again, not from the open stream, to decide when the
            // append loop ends.
            long lnSize = new FileInfo(pLocalFile).Length;

            // The loop ends only through UploadChunk advancing bytesUploaded by reference. If each
            // call sends a full 4194304-byte chunk, a 10485760-byte file runs appends at offsets
            // 4194304 and 8388608 and then finishes with offset 10485760.
            while (bytesUploaded < lnSize)
            {
                // The offset in the header is the byte count sent so far, which Dropbox compares
                // with what the session has already received.
                HttpRequestInfo pAppendUploadSessionRequest = GetAppendUploadSessionRequestInfo(pStartSessionInfo.SessionId, bytesUploaded, pToken);
                pAppendUploadSessionRequest.ConnectionData.UploadCallback = pConnData.UploadCallback;
                // Every append shares the one open stream, so chunks must be sent in order; the
                // stream position carries over from one request to the next.
                pAppendUploadSessionRequest.ConnectionData.UploadFileStream = pConnData.UploadFileStream;
                pAppendUploadSessionRequest.ConnectionData.FileSize = pConnData.UploadFileStream.Length;
                pAppendUploadSessionRequest.ConnectionData.UploadChunkSize = pConnData.UploadChunkSize;

                // Unlike the start step, cancellation here throws without calling pError.
                pToken.ThrowIfCancellationRequested();

                // The start request sent chunk 0, so the appends pass 1, 2, ...
                UploadResponse pChunkResponse = ChunkUploader.UploadChunk(pAppendUploadSessionRequest.Url, pAppendUploadSessionRequest.ConnectionData, ref bytesUploaded, iChunkNum, pAppendUploadSessionRequest.Method);

                // The chunk index passed to UploadChunk rises by one per append, in step with the
                // offset.
                iChunkNum++;
            }

            // bytesUploaded is the total sent by the start and append requests, which becomes the
            // offset in the commit arguments.
            HttpRequestInfo pFinishRequestInfo = GetFinishUploadSessionRequestInfo(pFilePath, bytesUploaded, pStartSessionInfo.SessionId, pToken);
            // A new executor runs the finish request because this code is already running inside
            // an action on m_oExecutor.
            IConnectorExecutor pExecutor = ConnectorExecutorFactory.Factory.CreateExecutor();

            pExecutor.Execute(pFinishRequestInfo.Url,
            (IConnection conn, ConnectionResponse res) =>
            {
                // The caller gets the finish reply's raw text, which describes the committed file.
                pComplete(res.Response);
            },
            (IConnection conn, int code, string error) =>
            {
                pError(code, error);
            },
            pFinishRequestInfo.ConnectionData, pFinishRequestInfo.Method, new DropboxResponseTranslator());
        }

        /// <summary>
        /// Creates a folder named pFolderName under pParentDirectory. The DropboxDirectory passed
        /// to pComplete is built locally from the inputs, not from the server reply, so it has only
        /// Name and Path set.
        /// </summary>
        public void CreateFolder(ICloudDirectory pParentDirectory, string pFolderName, Action<ICloudDirectory> pComplete, Action<int, string> pError, CancellationToken pToken)
        {
            string pFilePath = Path.Combine(pParentDirectory.FullPath, pFolderName);
            HttpRequestInfo pRequest = GetCreateFolderRequestInfo(pFilePath, pToken);

            // Built before the request so the success lambda can return it unchanged; the server's
            // response body is ignored.
            DropboxDirectory dir = new DropboxDirectory()
            {
                Name = pFolderName,
                Path = pParentDirectory.FullPath
            };

            m_oExecutor.Execute(pRequest.Url,
            (conn, res) =>
            {
                // pComplete is called without a null check, so callers must pass one.
                pComplete(dir);
            },
            (conn, code, error) =>
            {
                pError(code, error);
            },
            pRequest.ConnectionData, pRequest.Method, null);
        }

        /// <summary>
        /// Deletes the entry at pFolder.FullPath and passes the executor's raw ConnectionResponse
        /// to pComplete; no translator is given, so the body is not checked for a Dropbox error
        /// shape here.
        /// </summary>
        public void DeleteFolder(ICloudEntry pFolder, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
        {
            HttpRequestInfo pRequest = GetDeleteFileRequestInfo(pFolder.FullPath, pToken);

            m_oExecutor.Execute(pRequest.Url,
                (conn, res) =>
                {
                    pComplete(res);
                },
                (conn, code, error) =>
                {
                    pError(code, error);
                },
                pRequest.ConnectionData, pRequest.Method, null);
        }

        /// <summary>
        /// Files and folders share the delete endpoint, so this only forwards to DeleteFolder.
        /// </summary>
        public void DeleteFile(ICloudEntry pFile, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
        {
            DeleteFolder(pFile, pComplete, pError, pToken);
        }

        /// <summary>
        /// Fetches metadata for a path and returns the parsed DTO, or null when the request failed
        /// and pFailed was called.
        /// </summary>
        private ItemMetadataResponseDto GetMetadata(string pPath, Action<int, string> pFailed, CancellationToken pToken)
        {
            HttpRequestInfo pInfo = GetMetadataRequestInfo(pPath, pToken);
            // Set only by the success callback, which must have run by the time Execute returns
            // for the result to be read below.
            ConnectionResponse connectionResponse = null;

            m_oExecutor.Execute(pInfo.Url,
                (conn, response) =>
                {
                    connectionResponse = response;
                },
                (conn, code, error) =>
                {
                    pFailed(code, error);
                },
            pInfo.ConnectionData, pInfo.Method, new DropboxResponseTranslator());

            if (connectionResponse != null)
            {
                // The body is parsed as metadata without checking for an error shape; the
                // DropboxResponseTranslator given to Execute is relied on to send error replies to
                // the failure callback.
                return JsonConvert.DeserializeObject<ItemMetadataResponseDto>(connectionResponse.Response);
            }
            else
                return null;
        }
    }

    /// <summary>
    /// Carries one prepared request (connection data with headers, body and stream, the URL and the
    /// HTTP method) from the builders to the executor call sites, which unpack its three
    /// properties.
    /// </summary>
    public class HttpRequestInfo
    {
        public HttpRequestInfo() { }

        public ConnectionData ConnectionData
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

        public string Method
        {
            get;
            set;
        }
    }    
}
