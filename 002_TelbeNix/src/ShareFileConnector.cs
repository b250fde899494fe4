/*
 * Implements the cloud connector for the ShareFile v3 REST API. Each call builds a URL from the
 * account subdomain held in the token, attaches a bearer header through GetConnectionData and
 * hands the request to the injected IConnectorExecutor with success and failure callbacks. JSON
 * replies are mapped to ShareFileItem or ShareFileRoot. These are turned into ShareFileFile and
 * ShareFileDirectory entries by matching each item's odata metadata string against the file and
 * folder type strings built in the constructor. Uploads first fetch a chunk URI through the
 * executor and then post the file on the calling thread with MultiPartUploader.
 */
using System;
using System.Net;
using System.Collections.Generic;
using TelbeNix.OAuth;
using TelbeNix.Utilities;
using System.IO;
using System.Threading;
using Mirilix.PDF.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelbeNix
{
	public class ShareFileConnector : ICloudConnector
	{
		/// <summary>
		/// base api for shareFile account
		/// </summary>
		private string m_sBaseUrl;

		/// <summary>
		/// url for token folder
		/// </summary>
		private string m_sRootFolderUrl;

		/// <summary>
		/// odata type string for file
		/// </summary>
		private string m_sFileClass;

		/// <summary>
		/// odata type string for folder
		/// </summary>
		private string m_sFolderClass;

		public ShareFileConnector(OAuthToken pToken, IConnectorExecutor pExecutor)
		{
			// pToken must be a ShareFileOAuthToken, because the next line reads its Subdomain to
			// build the base URL.
			Token = pToken as ShareFileOAuthToken;
			Executor = pExecutor;
			// All Items(...) URLs and both odata type strings derive from this base, so they
			// differ per account subdomain.
			m_sBaseUrl = string.Format("https://{0}.sf-api.com/sf/v3/", Token.Subdomain);
			m_sRootFolderUrl = m_sBaseUrl + "Users/TopFolders";
			// These two strings are compared case-insensitively with each item's odata.metadata in
			// CreateCloudFileEntry. Any other value is treated as neither a file nor a folder.
			m_sFileClass = m_sBaseUrl + "$metadata#Items/ShareFile.Api.Models.File@Element";
			m_sFolderClass = m_sBaseUrl + "$metadata#Items/ShareFile.Api.Models.Folder@Element";
		}

		#region Accessors

		public ShareFileOAuthToken Token { get; private set; }

		public IConnectorExecutor Executor { get; private set; }

		#endregion

		#region Folder Manipulation

		/// <summary>
		/// ShareFile has no lookup by path: the path is walked down from the top folders by name.
		/// </summary>
		public void GetEntity(string pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			ConnectorUtilities.GetEntityByPath(this, pEntity, pComplete, pFailed, pToken);
		}

		public void GetEntity(ICloudEntry pFile, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			// An entry that is neither an ICloudFile nor an ICloudDirectory gets no callback at
			// all.
			if (pFile is ICloudFile)
			{
				GetFile(pFile as ICloudFile, pComplete, pFailed, pToken);
			}
			else if (pFile is ICloudDirectory)
			{
				GetDirectory(pFile as ICloudDirectory, pComplete, pFailed, pToken);
			}
		}

		public void GetDirectory(ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			// A null ID marks the root, which is fetched from the top-folders endpoint instead of
			// Items(id).
			if(pDirectory.ID == null)
			{
				// get the root
				GetRootDirectory(pComplete, pFailed, pToken);
			}
			else
			{
				// get sub-folders
				GetSubDirectory(pDirectory, pComplete, pFailed, pToken);
			}
		}

		public void GetRootDirectory(Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			var connection_data = GetConnectionData(pToken);
			// Root failures pass the server's error string through unchanged. Sub-folder failures
			// instead go through DetermineActionForError.
			Executor.Execute(m_sRootFolderUrl,
				(IConnection conn, ConnectionResponse response) =>
			{
				GetRootDirectoryFromResponse(response, pComplete, pFailed);
			},
				(IConnection conn, int errorCode, string errorString) =>
			{
				WebUtilities.ExecuteFailedCallback(errorCode, errorString, pFailed);
			}, connection_data, WebRequestMethods.Http.Get);

		}

		private void GetSubDirectory(ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			var sharefile_directory = pDirectory as ShareFileDirectory;
			// Items are addressed by their ShareFile ID, not by path; the full path is passed
			// along only to label the result.
			var url = m_sBaseUrl + string.Format("Items({0})", sharefile_directory.ID);
			GetDirectoryInternal(url, pDirectory.FullPath, pComplete, pFailed, pToken);
		}

		private void GetDirectoryInternal(String pUrl, string pFolder, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			var query = new QueryBuilder(pUrl);

			// Expanding Children returns the folder and its direct contents in one request, and
			// $select trims the reply to the fields ShareFileItem maps.
			query.AddParameter("$expand", "Children");
			query.AddParameter("$select", "FileCount,Id,Children,Name,Children/Name,Childen/Parent,Children/odata.metadata,Children/Id,Children/CreationDate,Children/FileSizeInKB");

			pUrl = query.ToString();
			var connection_data = GetConnectionData(pToken);
			Executor.Execute(pUrl, 
				(IConnection conn, ConnectionResponse response) =>
				{
					GetDirectoryFromResponse(response, pComplete, pFailed, pFolder);
				},
				(IConnection conn, int errorCode, string errorString) =>
				{
					DetermineActionForError(errorCode, pFailed);
				}, connection_data, WebRequestMethods.Http.Get);

		}


		/// <summary>
		/// 404 is passed on as a file-not-found error; every other error code is passed to pFailed as is.
		/// </summary>
		private void DetermineActionForError(int pErrorCode, Action<int, string> pFailed)
		{
			if (pErrorCode == 404)
			{
				WebUtilities.FileNotFoundError(pFailed);
			}
			else
			{
				WebUtilities.ExecuteFailedCallback(pErrorCode, "Http error", pFailed);
			}
		}

		/// <summary>
		/// pFolder is the folder's full path, which is split into parent path and name. For
		/// example, "/Docs/Reports" gives Path "/Docs" and Name "Reports", while "/" keeps Path "/"
		/// and an empty Name.
		/// </summary>
		private void GetDirectoryFromResponse(ConnectionResponse pResponse, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, string pFolder)
		{
			// check success 
			if (pResponse.StatusCode != 200)
			{
				if (pFailed != null)
				{
					pFailed(pResponse.StatusCode, "Http error");
				}
				return;
			}

			var folder = "/";
			var name = string.Empty;

			if (pFolder != "/")
			{
				folder = System.IO.Path.GetDirectoryName(pFolder);
				name = System.IO.Path.GetFileName(pFolder);
			}

			var sharefile_format = JsonConvert.DeserializeObject<ShareFileItem>(pResponse.Response);
			// build the directory up as if it came from Dropbox
			var directory = new ShareFileDirectory()
			{
				Name = name,
				Path = folder,
				ID = sharefile_format.ID
			};

			// Children is null when the requested item is not a folder, which leaves Entries
			// empty.
			if (sharefile_format.Children != null)
			{
				foreach (var item in sharefile_format.Children)
				{
					var shared_file_entry = GetEntryFromShareFileItem(item);
					// Children whose odata type matches neither file nor folder are dropped.
					if(shared_file_entry != null)
					{
						// Every child gets this folder's full path as its Path.
						shared_file_entry.Path = pFolder;
						directory.Entries.Add(shared_file_entry);
					}
				}
			}

			pComplete(directory);
		}

		private void GetRootDirectoryFromResponse(ConnectionResponse pResponse, Action<ICloudDirectory> pComplete, Action<int, string> pFailed)
		{
			// check success 
			if (pResponse.StatusCode != 200)
			{
				if (pFailed != null)
				{
					pFailed(pResponse.StatusCode, "Http error");
				}
				return;
			}

			var sharefile_format = JsonConvert.DeserializeObject<ShareFileRoot>(pResponse.Response);
			// build the directory up as if it came from Dropbox
			var root_directory = new ShareFileDirectory()
			{
				Name = string.Empty,
				Path = "/"
			};
			foreach (var item in sharefile_format.TopFolders)
			{
				var shared_file_entry = GetEntryFromShareFileItem(item);
				// don't display the "Favorites" folder
				if(shared_file_entry != null && shared_file_entry.Name != "Favorite Folders")
				{
					shared_file_entry.Path = "/";
					root_directory.Entries.Add(shared_file_entry);
				}
			}
			pComplete(root_directory);
		}

		/// <summary>
		/// Copies the common fields and returns null for an unknown odata type. FileSize arrives in
		/// KB and is scaled by 1000, so 5 KB becomes a Size of 5000. Modified takes the value
		/// ShareFileItem reads from CreationDate.
		/// </summary>
		private CloudFileEntry GetEntryFromShareFileItem(ShareFileItem pItem) {
			CloudFileEntry entry = CreateCloudFileEntry(pItem.Class);
			if (entry != null) {
				entry.Name = pItem.Name;
				entry.ID = pItem.ID;
				entry.Modified = pItem.ModificationDate;
				entry.Size = pItem.FileSize * 1000;
			}

			return entry;
		}

		/// <summary>
		/// Create a CloudFileEntry object (file or folder), based on the odata type
		/// </summary>
		/// <returns>CloudFileEntry object that can be converted into a file or folder</returns>
		/// <param name="pClass">odata type for this cloud item</param>
		internal CloudFileEntry CreateCloudFileEntry(string pClass)
		{
			if (string.Compare(pClass, m_sFileClass, StringComparison.OrdinalIgnoreCase) == 0)
				return new ShareFileFile();
			else if (string.Compare(pClass, m_sFolderClass, StringComparison.OrdinalIgnoreCase) == 0)
				return new ShareFileDirectory();
			return null;
		}

		#endregion

		#region File Manipulation

		/// <summary>
		/// Cleanup.
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="pPath">P path.</param>
		private static string CleanPath(string pPath)
		{
			return pPath;
		}

		public void GetFile(String pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
		}

		/// <summary>
		/// Normalizes the path.
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="pPath">P path.</param>
		private static string NormalizePath(string pPath)
		{
			// Null or empty input becomes "/", and a missing leading slash is added, so
			// "Docs/a.pdf" becomes "/Docs/a.pdf".
			if (string.IsNullOrEmpty(pPath))
			{
				return "/";
			}
			var path = pPath;
			if (!path.StartsWith("/", StringComparison.InvariantCulture))
			{
				path = "/" + path;
			}

			return path;
		}

		public void GetFile(ICloudFile pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			var sharefile_file = pFile as ShareFileFile;
			if (sharefile_file != null)
			{
				// The file is looked up by ID; pFile.Path is only copied onto the result.
				var url = m_sBaseUrl + string.Format("Items({0})", pFile.ID);
				var connection_data = GetConnectionData(pToken);
				// An entry that is not a ShareFileFile triggers no
				// request and no callback.
				Executor.Execute(url, 
					(IConnection conn, ConnectionResponse response) =>
					{
						GetFileFromResponse(response, pComplete, pFailed, pFile.Path);
					},
					(IConnection conn, int errorCode, string errorString) =>
					{
						WebUtilities.ExecuteFailedCallback(errorCode, errorString, pFailed);
					}, connection_data, WebRequestMethods.Http.Get);
			}
		}

		private void GetFileFromResponse(ConnectionResponse pResponse, Action<ICloudFile> pComplete, Action<int, string> pFailed, string pPath)
		{
			// check success 
			if (pResponse.StatusCode != 200)
			{
				if (pFailed != null)
				{
					pFailed(pResponse.StatusCode, "Http error");
				}
				return;
			}

			var sharefile_format = JsonConvert.DeserializeObject<ShareFileItem>(pResponse.Response);
			var file = GetEntryFromShareFileItem(sharefile_format) as ShareFileFile;
			if (file != null)
			{
				file.Path = pPath;
				pComplete(file);
			}
			else
			{
				// A 200 reply that maps to a folder or an unknown type reaches pFailed with code
				// -1. This call has no null check, so callers must pass pFailed.
				pFailed(-1, "Unable to get ShateFile entity");
			}
		}

		#endregion

		#region Upload/Download

		public void DownloadFile(ICloudFile pFile, string pSaveLocation, Action<DownloadEventArgs> pDownloadCallback, Action pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			var download_url = string.Format("{0}Items({1})/Download", m_sBaseUrl, pFile.ID);
			var connection_data = GetConnectionData(pToken);
			connection_data.DownloadCallback = pDownloadCallback;
			// pFile.Size for listed items is the KB figure times 1000, not an exact byte count.
			connection_data.FileSize = pFile.Size;

			Executor.ExecuteDownload(download_url, pSaveLocation, connection_data, 
				(IConnection conn, ConnectionResponse response) =>                                             
				{
					pComplete();
				}, 
				(IConnection conn, int code, string error) =>
				{
					pError(code, error);
				});
		}

		/// <summary>
		/// Runs to completion before returning: the chunk URI fetch and the multipart POST both
		/// finish before pComplete runs. pComplete receives the raw response body, or an empty
		/// string after a web error. pToken reaches only the upload's ConnectionData, since
		/// GetChunkUri uses CancellationToken.None.
		/// </summary>
		public void UploadFile(ICloudEntry pParentDirectory, string pFileName, string pLocalFile, Action<UploadEventArgs> pUploadCallback, Action<string> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			// The root check throws before any network access.
			if (pParentDirectory.FullPath == "/")
			{
				// can't upload to ShareFile root 
				throw new CloudConnectorException("Cannot upload a file in ShareFile root");
			}

			// get the upload url for the parent directory
			var parent_directory = pParentDirectory as ShareFileDirectory;			
			var upload_url = string.Format("{0}Items({1})/Upload", m_sBaseUrl, parent_directory.ID);

			// build the upload
			var connection_data = GetConnectionDataForUpload(pLocalFile, pUploadCallback, pToken);

			// create the packet builder
			var packet_builder = new ShareFileMultiPartPacketBuilder(pFileName);

			// creates a multipart uploader 
			var uploader = new MultiPartUploader(GetChunkUri(upload_url), connection_data, packet_builder);

			// call upload
			var response = uploader.MultipartUpload();

			// done
			pComplete(response);
		}

		/// <summary>
		/// Opens the local file read-only with shared read access. The stream is handed to the
		/// uploader, whose StreamFileData disposes it.
		/// </summary>
		private ConnectionData GetConnectionDataForUpload(string pLocalFile, Action<UploadEventArgs> pUploadCallback, CancellationToken pToken)
		{
			var connection_data = GetConnectionData(pToken);

			// send in the callback
			connection_data.UploadCallback = pUploadCallback;

			// send in the stream
			var source_stream = new FileStream(pLocalFile, FileMode.Open, FileAccess.Read, FileShare.Read);
			connection_data.UploadFileStream = source_stream;

			// get the file size 
			var file_info = new FileInfo(pLocalFile);
			// The size is taken from the file on disk, and MultipartUpload adds it to the packet
			// size to form Content-Length.
			connection_data.FileSize = file_info.Length;

			return connection_data;
		}

		/// <summary>
		/// Asks the upload endpoint for an upload target and returns the "ChunkUri" field of its
		/// JSON reply, or null if that field is absent.
		/// </summary>
		private string GetChunkUri(string uploadUrl)
		{
			// Get chunk URI
			var connection_data = GetConnectionData(CancellationToken.None);
			string body = null;
			bool noPermissions = false;
			// body and noPermissions are set inside the callbacks and read right after Execute.
			// This only works if the executor runs its callbacks before returning.
			Executor.Execute(uploadUrl,
				(IConnection conn, ConnectionResponse response) =>
				{
					body = response.Response;
				},
				(IConnection conn, int code, string error) => 
				{
					// Only 401 and 403 raise the permissions exception. Other error codes leave
					// body null, and JObject.Parse then throws.
					noPermissions = (code == 401 || code == 403);
				}
				, connection_data, WebRequestMethods.Http.Get);

			if (noPermissions)
				throw new CloudConnectorException("No permissions to upload to this folder");


			var json = JObject.Parse(body);
			var uri = (string)json["ChunkUri"];

			return uri;
		}
		#endregion

		#region Change folders

		public void CreateFolder(ICloudDirectory pParentFolder, string pFolderName, Action<ICloudDirectory> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			if (pParentFolder.FullPath == "/")
			{
				// can't create folders in ShareFile root 
				throw new CloudConnectorException("Cannot create folder in ShareFile root");
			}

			// The new folder's name travels in a JSON body posted to the parent's Items(id)/Folder
			// endpoint.
			var connection_data = GetConnectionDataForCreateFolder(pFolderName, pToken);
			var url = m_sBaseUrl + string.Format("Items({0})/Folder", pParentFolder.ID);
			Executor.Execute(url, 
				(IConnection conn, ConnectionResponse response) =>
				{
					// The reply describes the new folder and is parsed like a folder listing,
					// labelled with the parent's path joined to the new name.
					GetDirectoryFromResponse(response, pComplete, pError, System.IO.Path.Combine(pParentFolder.FullPath, pFolderName));
				},
				(IConnection conn, int code, string error) =>
				{
					// A 403 replaces the server's text with a fixed message, and all other codes
					// pass through unchanged.
					if(code == 403)
					{
						error = "No permission to create a folder here.";
					}
					pError(code, error);
				}, connection_data, WebRequestMethods.Http.Post);

		}

		private ConnectionData GetConnectionDataForCreateFolder(string pFolderName, CancellationToken pToken)
		{
			var connection_data = GetConnectionData(pToken);

			var share_file_folder = new ShareFileFolder
			{
				Name = pFolderName,
				Description = string.Empty
			};

			connection_data.Body = JsonConvert.SerializeObject(share_file_folder);
			// Adds the JSON content type next to the bearer header from GetConnectionData.
			connection_data.Headers["Content-Type"] = "application/json";

			return connection_data;
		}

		#endregion

		#region Delete

		public void DeleteFolder(ICloudEntry pFolder, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			// Folders and files are both Items, so deleting a folder is the same DELETE on
			// Items(id).
			DeleteFile(pFolder, pComplete, pError, pToken);
		}

		public void DeleteFile(ICloudEntry pFile, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			var url = m_sBaseUrl + string.Format("Items({0})", pFile.ID);

			var connection_data = GetConnectionData(pToken);
			Executor.Execute(url, 
				(IConnection conn, ConnectionResponse response) =>
				{
					pComplete(response);
				}, 
				(IConnection conn, int code, string error) =>
				{
					pError(code, error);
				}, connection_data, "DELETE");
		}

		#endregion

		#region Data Retrieval

		/// <summary>
		/// Every request gets a fresh header dictionary containing only the bearer token. Callers
		/// then add a body, content type, callbacks or a stream to the returned object.
		/// </summary>
		private ConnectionData GetConnectionData(CancellationToken pToken)
		{
			var headers = new Dictionary<string, string>();
			var auth_key = string.Format("Bearer {0}", Token.Token);
			headers.Add("Authorization", auth_key);
			var connection_data = new ConnectionData
			{
				CancelToken = pToken,
				Headers = headers,
				ShouldAuthenticate = false
			};
			return connection_data;
		}

		#endregion
	}
}
