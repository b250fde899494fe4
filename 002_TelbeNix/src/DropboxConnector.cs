/*
 * Talks to Dropbox's version 1 HTTP API with a bearer token, turning metadata, download, chunked
 * upload, create-folder and delete calls into the cloud entry types and callbacks of
 * ICloudConnector. A lookup cleans the path, URL-encodes it onto an endpoint, attaches the token
 * through GetConnectionData and lets the injected executor run the request.
 * GetDropboxEntityFromResponse then parses the JSON into a DropboxFile, or into a DropboxDirectory
 * filled with its children. Downloads and uploads are queued on that executor and use fresh
 * executors from ConnectorExecutorFactory for their inner requests. Fields are only set in the
 * constructor, so every call shares the same token and executor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TelbeNix.OAuth;
using Newtonsoft.Json;
using Mirilix.PDF.Util;

namespace TelbeNix
{
	public class DropboxConnector : ICloudConnector
	{
		/// <summary>
		/// Its Token value is sent as a Bearer Authorization header on every request built by
		/// GetConnectionData.
		/// </summary>
		private OAuthToken m_oToken;

        /// <summary>
        /// Runs the top-level request or work item of each public operation; inner download, chunk
        /// and commit steps use other executors created by the factory.
        /// </summary>
        private IConnectorExecutor m_oExecutor;

		public DropboxConnector(OAuthToken pToken, IConnectorExecutor pExecutor)
		{
			m_oToken = pToken;
            m_oExecutor = pExecutor;
		}

		public IConnectorExecutor Executor
		{
			get { return m_oExecutor; }
		}

		#region entity list

		public void GetEntity(string pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
            // CleanPath drops leading slashes so the path can follow the endpoint URL directly,
            // e.g. "/Docs/a.pdf" becomes "Docs/a.pdf"; a null path throws here, before any request
            // is made.
            string cleanedFolder = CleanPath(pEntity);

            string encodedFolder = WebUtilities.EncodeUrl(cleanedFolder);
		    
            string url = DropboxMetadataUrl + encodedFolder;

		    var connData = GetConnectionData(pToken);

		    // Parent path used to label the resulting entry: with a "/" separator, "/Docs/a.pdf"
		    // gives "/Docs", and "/" falls back to the separator itself.
		    var path = GetDirectoryPath(pEntity);
            
            m_oExecutor.Execute( url,
                (conn, response) =>
                    {
                        // pConcatPath true tells the parser that path is the parent, so a
                        // directory result appends its own name before its location is derived.
                        GetDropboxEntityFromResponse(path, response, pComplete, pFailed, cleanedFolder, pToken, true);
                    },
                (conn, code, error) =>
                    {
                        if (pFailed != null)
                        {
                            pFailed(code, error);
                        }
                    },
                connData,
                "GET",
                null);
		}

		public void GetEntity(ICloudEntry pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
		    // Goes by the entry's FullPath, so files and folders take the same route.
		    GetEntity(pEntity.FullPath, pComplete, pFailed, pToken);
		}

        /// <summary>
        /// Parses one metadata response into an entry and hands it to pComplete, or reports failure
        /// through pFailed; a directory result is filled with its children first.
        /// </summary>
        private static void GetDropboxEntityFromResponse(string pPath, ConnectionResponse pResponse, 
            Action<ICloudEntry> pComplete, Action<int, string> pFailed, string pCleanedFolder, CancellationToken pToken, bool pConcatPath)
		{
            // Any exception while parsing or inside the callbacks lands in the catches below: a
            // CloudConnectorException keeps its own code, and anything else, such as malformed
            // JSON, is reported as -1 with the exception text.
            try
            {
                // The body is first read as a DropboxError; a non-empty Error field sends the
                // response's status code and that text to pFailed, and the metadata is not parsed.
                var errorResult = JsonConvert.DeserializeObject<DropboxError>(pResponse.Response);
                if (!string.IsNullOrEmpty(errorResult.Error))
                {
                    if (pFailed != null)
                    {
                        WebUtilities.ExecuteFailedCallback(pResponse.StatusCode, errorResult.Error, pFailed);
                    }
                }
                else
                {
                    var result = JsonConvert.DeserializeObject<Metadata>(pResponse.Response);
                    if (result != null)
                    {
                        // An entry the server marks as deleted is reported as 404 rather than
                        // returned.
                        if (result.IsDeleted)
                        {
                            pFailed(404, "File Not Found");
                        } 
                        else if (result.IsDirectory)
                        {
                            // Example with pConcatPath true: pPath "/Docs" and result.Path
                            // "/Docs/Sub" combine to "/Docs/Sub", and CreateDropboxDirectory takes
                            // its parent, so the directory's Path is "/Docs". With pConcatPath
                            // false, pPath is already the folder's own path and the same parent
                            // step applies to it.
                            var dir = pConcatPath ? CreateDropboxDirectory(result, Path.Combine(pPath, Path.GetFileName(result.Path)))
                                : CreateDropboxDirectory(result, pPath);
                                
                            // Children are added before pComplete runs, so the callback sees a
                            // filled Entries list, or only part of it if pToken was cancelled
                            // mid-loop.
                            PopulateDropboxDirectory(dir, result.Contents, pToken, pFailed, pCleanedFolder);
                            if (pComplete != null)
                            {
                                pComplete(dir);
                            }
                        }
                        else
                        {
                            // A file takes pPath, its parent directory, as Path and its own name
                            // from the server path.
                            var file = new DropboxFile
                            {
                                Name = Path.GetFileName(result.Path),
                                Path = pPath,
                                Modified = result.Modified,
                                Size = result.Bytes,
                                Revision = result.Rev,
                            };
                            
                            if (pComplete != null)
                            {
                                pComplete(file);
                            }
                        }
                    }
                }
            }
             catch (CloudConnectorException e)
            {
                if (pFailed != null)
                {
                    pFailed(e.Code, e.ToString());
                }
            }
            catch (Exception e)
            {
                if (pFailed != null)
                {
                    pFailed(-1, e.ToString());
                }
            }
		}

        /// <summary>
        /// Removes every leading slash: "/" becomes empty, so the URL ends at the endpoint itself,
        /// and "//a" becomes "a".
        /// </summary>
        private static string CleanPath(string pPath)
        {
            var cleanedFolder = pPath == "/" ? string.Empty : pPath;
            if (pPath.StartsWith("/", StringComparison.InvariantCultureIgnoreCase))
            {
                cleanedFolder = pPath.TrimStart('/');
            }
            return cleanedFolder;
        }

        /// <summary>
        /// Gives the parent of a path, never null or empty: an empty input, a root (for which
        /// GetDirectoryName returns null) and a bare name (for which it returns an empty string)
        /// all fall back to the separator character.
        /// </summary>
        private static string GetDirectoryPath(string pPath)
        {
            if (string.IsNullOrEmpty(pPath))
            {
                return Path.DirectorySeparatorChar.ToString();
            }
            var path = Path.GetDirectoryName(pPath);
            if (string.IsNullOrEmpty(path))
            {
                path = Path.DirectorySeparatorChar.ToString();
            }
            return path;
        }

		/// <summary>
		/// Works like GetEntity but passes the folder's own path with pConcatPath false and
		/// forwards only directory results, so a file found at that path completes nothing.
		/// </summary>
		private void GetDirectory(string pFolder, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
            string cleanedFolder = CleanPath(pFolder);
			string encodedFolder = WebUtilities.EncodeUrl(cleanedFolder);
			string url = DropboxMetadataUrl + encodedFolder;

			var connData = GetConnectionData(pToken);

			m_oExecutor.Execute(url,
                (conn, response) =>
	                {
                        GetDropboxEntityFromResponse(pFolder, response, complete =>
	                        {
	                            var dir = complete as ICloudDirectory;
	                            if (dir != null)
	                            {
	                                pComplete(dir);
	                            }
	                        }, pFailed, cleanedFolder, pToken, false);
	                },
                (conn, errorCode, errorString) =>
                    {
                        if (pFailed != null)
                        {
                            pFailed(errorCode, errorString);
                        }
                    },
                connData,
                "GET",
                null);
		}

        public void GetRootDirectory(Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
            // The root is expressed as a directory at "/" with an empty name so it goes through
            // the same FullPath-based lookup as any other folder.
            var folder = new DropboxDirectory { Name = string.Empty, Path = "/" };
            GetDirectory(folder, pComplete, pFailed, pToken);
		}

	    /// <summary>
	    /// Every call builds a new header dictionary, so requests never share one;
	    /// ShouldAuthenticate is false, and the token travels only in this Authorization header.
	    /// </summary>
	    private ConnectionData GetConnectionData(CancellationToken pToken)
	    {
	        var headers = new Dictionary<string, string>();
	        var bearerToken = string.Format("Bearer {0}", m_oToken.Token);
            headers.Add("Authorization", bearerToken);
	        var connData = new ConnectionData
	                           {
	                               CancelToken = pToken,
	                               Headers = headers,
                                   ShouldAuthenticate = false,
	                           };
	        return connData;
	    }

        /// <summary>
        /// Name comes from the server path through StripFolder, while Path is the parent of pPath,
        /// so the caller's casing of the parent is kept.
        /// </summary>
        private static DropboxDirectory CreateDropboxDirectory(Metadata pResult, string pPath)
        {
            return new DropboxDirectory
            {
                Name = pResult.Path.StripFolder(),  
                Modified = pResult.Modified,
                Path = GetDirectoryPath(pPath),
                Revision = pResult.Rev,
                Size = pResult.Bytes,
            };
        }

        /// <summary>
        /// Path is taken from pEntry.Path after AccountForCaseChangingInPath has rewritten it, so
        /// it matches the listed directory's FullPath; Size is not set for subfolders.
        /// </summary>
        private static DropboxDirectory CreateSubDropboxDirectory(Metadata pEntry, string pCleanedFolder)
        {
            return new DropboxDirectory()
            {
                Name = pCleanedFolder.StripFolder(pEntry.Path),
                Path = Path.GetDirectoryName(pEntry.Path),
                Modified = pEntry.Modified,
                Revision = pEntry.Rev,
            };
        }

        private static DropboxFile CreateDropboxFile(Metadata pEntry)
        {
            return new DropboxFile
            {
                Name = Path.GetFileName(pEntry.Path),
                Path = Path.GetDirectoryName(pEntry.Path),
                Modified = pEntry.Modified,
                Size = pEntry.Bytes,
                Revision = pEntry.Rev,
            };
        }

        /// <summary>
        /// Cancellation is checked before each child and only stops further adding, keeping the
        /// entries added so far. A deleted child raises a not-found error through pFailed but the
        /// loop goes on, so the caller can see both a failure and a completed directory. A null
        /// pContents throws, and the caller's catch reports that as -1.
        /// </summary>
        private static void PopulateDropboxDirectory(DropboxDirectory pDir, List<Metadata> pContents,
            CancellationToken pToken, Action<int, string> pFailed, string pCleanedFolder)
        {
            foreach (var entry in pContents)
            {
                if (pToken.CheckCancelToken())
                {
                    return;
                }
                AccountForCaseChangingInPath(pDir, entry);
                if (entry.IsDeleted)
                {
                    WebUtilities.FileNotFoundError(pFailed);
                }
                else if (entry.IsDirectory)
                {
                    var subDir = CreateSubDropboxDirectory(entry, pCleanedFolder);
                    pDir.Entries.Add(subDir);
                }
                else
                {
                    var file = CreateDropboxFile(entry);
                    pDir.Entries.Add(file);
                }
            }
        }

        /// <summary>
        /// Gets a reference to the folder path, ensuring case preservation with dropbox
        /// </summary>
        private static void AccountForCaseChangingInPath(DropboxDirectory pDir, Metadata pEntry)
        {
            var name = Path.GetFileName(pEntry.Path);
            // Rewrites the entry's path in place under pDir.FullPath, so children follow the
            // parent's casing rather than the server's: with FullPath "/Docs" and server path
            // "/docs/a.pdf", the entry becomes "/Docs/a.pdf".
            pEntry.Path = Path.Combine(pDir.FullPath, name);
        }

        public void GetDirectory(ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
		    // Goes by the directory object's FullPath, so its casing is what the request and the
		    // child paths use.
		    GetDirectory(pDirectory.FullPath, pComplete, pFailed, pToken);
		}
		#endregion

		#region file list
		public void GetFile(ICloudFile pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
            GetFile(pFile.FullPath, pComplete, pFailed, pToken);
		}

        public void GetFile(string pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			string cleanedFolder = CleanPath(pFile);
			string encodedFile = WebUtilities.EncodeUrl(cleanedFolder);
            string url = DropboxMetadataUrl + encodedFile;
			var connData = GetConnectionData(pToken);
            
            // The parent path labels the file. The cleaned folder and cancellation token only
            // matter when a directory is populated, and this method never forwards a directory, so
            // an empty string and CancellationToken.None are passed.
            var path = Path.GetDirectoryName(pFile);
			m_oExecutor.Execute(url,
                (conn, response) =>
                    {
                        GetDropboxEntityFromResponse(path, response, complete =>
	                        {
	                            var file = complete as ICloudFile;
	                            if (file != null)
	                            {
	                                pComplete(file);
	                            }
	                        }, pFailed, string.Empty, CancellationToken.None, true);
	                },
                (conn, code, error) =>
                    {
                        if (pFailed != null)
                        {
                            pFailed(code, error);
                        }
                    },
                connData,
                "GET",
                null);
		}

        /// <summary>
        /// Gets the file metadata from the specified metadata URL
        /// </summary>
        /// <param name="pMetaDataSignedUrl">The metadata URL</param>
        /// <returns>The file metadata which has been found</returns>
        private ICloudFile GetFileToDownload(string pMetaDataSignedUrl, Action<int, string> pError, CancellationToken pToken)
		{
		    var connData = GetConnectionData(pToken);
            ICloudFile fileToDownload = null;
		    var executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			// The variable is returned right after Execute, so it is non-null only if this
			// executor runs the success callback before Execute returns; otherwise the method
			// yields null and the download never starts.
			executor.Execute(pMetaDataSignedUrl,
				(conn, response) =>
				{
                    fileToDownload = GetDropboxFileFromResponse(response, pError);
				},
				(conn, code, error) =>
				{
                    if (pError != null)
                    {   
                        pError(code, error);
                    }
				},
				connData,
				"GET",
				null);
            
            return fileToDownload;
		}

        /// <summary>
        /// Builds a file holding only the full server path as Name and the byte size, which is what
        /// the download step needs. The error, directory and deleted cases return null after
        /// handing pError to a failure helper, and an empty parse also returns null.
        /// </summary>
        private static DropboxFile GetDropboxFileFromResponse(ConnectionResponse pResponse, Action<int, string> pError)
        {
            var errorResult = JsonConvert.DeserializeObject<DropboxError>(pResponse.Response);
            if (!string.IsNullOrEmpty(errorResult.Error))
            {
                // The server's error is passed back through pError so the caller learns the lookup ended.
                if (pError != null)
                {
                    WebUtilities.ExecuteFailedCallback(pResponse.StatusCode, errorResult.Error, pError);
                }
            }
            else
            {
                var result = JsonConvert.DeserializeObject<Metadata>(pResponse.Response);
                if (result != null)
                {
                    if (result.IsDirectory)
                    {
                        WebUtilities.FileNotFoundError(pError);
                    }
                    else if (result.IsDeleted)
                    {
                        WebUtilities.FileNotFoundError(pError);
                    }
                    else
                    {
                        return new DropboxFile
                        {
                                Name = result.Path, 
                                Size = result.Bytes,
                            };
                    }
                }
            }
            return null;
        }

		public void DownloadFile(ICloudFile pFile, string pSaveLocation, Action<DownloadEventArgs> pDownloadCallback, Action pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			string cleanedFolder = CleanPath(pFile.FullPath);
			string encodedFile = WebUtilities.EncodeUrl(cleanedFolder);

            // File content comes from the content host, while the metadata for the same encoded
            // path comes from the API host.
            string signedUrl = DropboxFilesGetUrl + encodedFile;
            string metadataSignedUrl = DropboxMetadataUrl + encodedFile;

			//File name could be different from saved name, so need to make this directory if it doesn't already exist
			var directory = Path.GetDirectoryName(pSaveLocation);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			//Delete file if it already exists, so as to cause overwrite to occur
			if (File.Exists(pSaveLocation))
			{
				File.Delete(pSaveLocation);
			}

		    // The target directory and any old file are handled on the calling thread. The
		    // metadata lookup and the download then run as one work item, in that order, because
		    // the download needs the size. When the lookup yields null, nothing more happens
		    // beyond any error it has already reported.
		    m_oExecutor.Execute(() =>
		                            {
		                                var fileToDownload = GetFileToDownload(metadataSignedUrl, pError, pToken);
		                                if (fileToDownload != null)
		                                {
		                                    DownloadFileInternal(signedUrl, pSaveLocation, fileToDownload, pDownloadCallback, pComplete, pError, pToken);
		                                }
		                            });
		}

        private void DownloadFileInternal(string pSignedUrl, string pSaveLocation, ICloudFile pFileToDownload,
            Action<DownloadEventArgs> pDownloadCallback, Action pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			var connData = GetConnectionData(pToken);
			connData.DownloadCallback = pDownloadCallback;
            // Passes the size from metadata to the executor along with the progress callback.
            connData.FileSize = pFileToDownload.Size;

            IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.ExecuteDownload(pSignedUrl, pSaveLocation, connData,
				(conn, response) =>
				{
				    if (pComplete != null)
				    {
				        pComplete();
				    }
				},
				(conn, errorCode, errorString) =>
				{
					// A failed download removes whatever was written before reporting, so no
					// partial file is left at pSaveLocation.
					if (File.Exists(pSaveLocation))
					{
						File.Delete(pSaveLocation);
					}
                    if (pError != null)
                    {
                        pError(errorCode, errorString);
                    }
                }, 
                "GET", null);
		}
		#endregion

		#region file transfer

		public void UploadFile(ICloudEntry pParentDirectory, string pFileName, string pLocalFile, Action<UploadEventArgs> pUploadCallback, Action<string> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
            m_oExecutor.Execute(() =>
			{
				// The stream stays open for every chunk request and the commit, and is closed once
				// ChunkUpload returns.
				using (var fileStream = new FileStream(pLocalFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					var connData = GetConnectionData(pToken);
					connData.UploadCallback = pUploadCallback;
					connData.UploadFileStream = fileStream;
					connData.FileSize = fileStream.Length;
					// 4 * 1024 * 1024 is 4,194,304 bytes per chunk.
					connData.UploadChunkSize = 4 * 1024 * 1024;
					
					var uploadUrl = DropboxUploadChunckUrl;
					long offset = 0;
					// The first chunk goes to the plain chunk URL. Its reply is parsed into the
					// UploadID and Offset that ChunkUpload uses for the remaining chunks.
					var response = ChunkUploader.UploadChunk(uploadUrl, connData, ref offset, 0, "PUT");
					UploadChunkModel chunckModel = null;
					if (!response.IsError)
					{
						chunckModel = JsonConvert.DeserializeObject<UploadChunkModel>(response.Message);
					}

					var filePath = Path.Combine(pParentDirectory.FullPath, pFileName);
					// If the first chunk fails, nothing is committed and pError is called.
					if (chunckModel != null)
					{
						ChunkUpload(filePath, pLocalFile, chunckModel, connData, pComplete, pError);
					}
					else if (pError != null)
					{
						pError(-1, response.Message);
					}
				}
			});
		}

		/// <summary>
		/// Sends the remaining chunks at multiples of the first reply's Offset, then commits under
		/// the target path. Example: for a 10 MiB file with Offset 4,194,304, chunks go at offsets
		/// 4,194,304 and 8,388,608 (i = 1, 2), and the loop stops at i = 3 because 12,582,912 is
		/// not below 10,485,760.
		/// </summary>
		private void ChunkUpload(string pFile, string pLocalFile, UploadChunkModel pChunkModel, ConnectionData pConnData, Action<string> pComplete, Action<int, string> pError)
		{
			for (int i = 1; pChunkModel.Offset*i < pConnData.FileSize; i++)
			{
				var uploadChunkData = new Dictionary<string, string>();
				uploadChunkData.Add("upload_id", pChunkModel.UploadID);
				uploadChunkData.Add("offset", (pChunkModel.Offset*i).ToString());
				string urlWithChunkData = AddParametersToUrl(uploadChunkData, DropboxUploadChunckUrl);
				long offset = 0;
				ChunkUploader.UploadChunk(urlWithChunkData, pConnData, ref offset, i - 1, "PUT");
			}
			// The commit URL carries the cleaned, encoded target path and only the upload id.
			var encodedFile = WebUtilities.EncodeUrl(CleanPath(pFile));

			var commitChunkData = new Dictionary<string, string>();
			commitChunkData.Add("upload_id", pChunkModel.UploadID);
			var commitUrl = AddParametersToUrl(commitChunkData, DropboxUploadCommitChunkUrl + encodedFile);
            var executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.ExecuteUpload(commitUrl, pLocalFile, pConnData, (conn, res) =>
			{
				pComplete(res.Response);
			}, (conn, code, error) =>
			{
				pError(code, error);
			}, "POST");
		}

        /// <summary>
        /// Adds each pair to the URL through QueryBuilder, in the dictionary's enumeration order.
        /// </summary>
        private static string AddParametersToUrl(Dictionary<string, string> pParameters, string pUrl)
        {
            var builder = new QueryBuilder(pUrl);
            foreach (var param in pParameters)
            {
                builder.AddParameter(param);
            }
            return builder.ToString();
        }

		#endregion

		#region creation and deletion

		public void CreateFolder(ICloudDirectory pParentDirectory, string pFolderName, Action<ICloudDirectory> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			var data = new Dictionary<string, string>();

			data["root"] = "dropbox";
			// The server path is the parent's FullPath joined with the new name, sent with root as
			// query parameters of a POST.
			var fullPath = Path.Combine(pParentDirectory.FullPath, pFolderName);
			data["path"] = fullPath;

            var url = AddParametersToUrl(data, DropboxCreateFolderUrl);

			var connData = GetConnectionData(pToken);

		    // The returned directory is built from the arguments alone; the response body is never
		    // read, so it carries no modified time or revision.
		    var dir = new DropboxDirectory
		              {
		                  Name = pFolderName,
		                  Path = pParentDirectory.FullPath,
		              };

			m_oExecutor.Execute(url,
				(conn, res) =>
				{
					pComplete(dir);
				},
				(conn, code, error) =>
				{
					pError(code, error);
				}, connData, "POST", null);
		}

		/// <summary>
		/// Deletes by full path through the fileops endpoint, which serves files as well, so
		/// DeleteFile forwards here unchanged.
		/// </summary>
		public void DeleteFolder(ICloudEntry pFolder, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			var data = new Dictionary<string, string>()
			{
				{ "root", "dropbox" },
				{ "path", pFolder.FullPath }
			};

			var url = AddParametersToUrl(data, DropboxDeleteUrl);
			
			var connData = GetConnectionData(pToken);

			m_oExecutor.Execute(
				url,
				(conn, res) =>
				{
					pComplete(res);
				},
				(conn, error, message) =>
				{
					pError(error, message);
				},
				connData,
				"POST",
				null
			);
		}

		public void DeleteFile(ICloudEntry pFile, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			DeleteFolder(pFile, pComplete, pError, pToken);
		}
		#endregion

        /// <summary>
        /// Endpoints are composed from a host and the API version: metadata, folder and delete
        /// calls go to the API host, while file content and chunked uploads go to the content host.
        /// </summary>
        private const string DropboxApiUrl = "https://api.dropbox.com/";
        private const string DropboxApiContentUrl = "https://api-content.dropbox.com/";
        private const string DropboxApiVersion = "1";
        private readonly string DropboxMetadataUrl = DropboxApiUrl + DropboxApiVersion + "/metadata/dropbox/";
        private readonly string DropboxFilesGetUrl = DropboxApiContentUrl + DropboxApiVersion + "/files/dropbox/";
        private readonly string DropboxDeltaUrl = DropboxApiUrl + DropboxApiVersion + "/delta";
        private readonly string DropboxUploadChunckUrl = DropboxApiContentUrl + DropboxApiVersion + "/chunked_upload";
        private readonly string DropboxUploadCommitChunkUrl = DropboxApiContentUrl + DropboxApiVersion + "/commit_chunked_upload/dropbox/";
        private readonly string DropboxCreateFolderUrl = DropboxApiUrl + DropboxApiVersion + "/fileops/create_folder";
        private readonly string DropboxDeleteUrl = DropboxApiUrl + DropboxApiVersion + "/fileops/delete";

	}
}
