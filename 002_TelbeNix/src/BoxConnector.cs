/*
 * Connects the app's cloud-entry model to Box's REST API version 2.0. It lists folders, looks up
 * and downloads files, uploads new files or new versions, creates folders and deletes items. Most
 * reads build a new executor, send a fresh Bearer-header ConnectionData, and return a value that
 * the success callback stored in a local, so they count on that callback having run when Execute
 * returns. Transport failures are dropped and leave that value null. Replies are checked with
 * GetError first, then deserialized into Box models and mapped to BoxDirectory or BoxFile, with
 * folder items paged in by offset. A path is resolved by walking down from root ID "0" one folder
 * name at a time.
 */
using System;
using TelbeNix.OAuth;
using TelbeNix.Utilities;
using SelleTro.Logging;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.IO;
using System.Threading;

namespace TelbeNix
{
	public class BoxConnector : ICloudConnector
	{
		/// <summary>
		/// Its Token value is read again by GetConnectionData for every request's Authorization
		/// header.
		/// </summary>
		private OAuthToken m_oToken;
		private const string BoxApiVersion = @"2.0";
		private const string BoxApiUrl = @"https://www.box.com/api/";
		private const string BoxFoldersApi = @"https://www.box.com/api/2.0/folders/";
		private const string BoxFilesApi = @"https://www.box.com/api/2.0/files/";
		/// <summary>
		/// Format string in which {0} is the file ID, filled in by DownloadFileInternal.
		/// </summary>
		private readonly string BoxFileDownloadApi = @"https://www.box.com/api/2.0/files/{0}/content";

		// For multipart file uploads
		private readonly string BoxFileUploadApi = @"https://upload.box.com/api/2.0/files/content";
		/// <summary>
		/// Used by UploadFile when the parent already holds a file of the same name; {0} is that
		/// file's ID.
		/// </summary>
		private readonly string BoxFileUploadNewVersionApi = @"https://upload.box.com/api/2.0/files/{0}/content";

		/// <summary>
		/// Appended to folder URLs. limit=1000 caps one page of folder items, which is why
		/// PopulateBoxDirectory pages with an offset and RecurseDirectory sees only the first page.
		/// </summary>
		private const string BoxFileFields = @"?fields=name,path,id,modified_at,size,item_collection&limit=1000";

		/// <summary>
		/// Compared case-insensitively with each folder item's Type.
		/// </summary>
		private const string TYPE_FOLDER = "folder";
		private const string TYPE_FILE = "file";

		/// <summary>
		/// Runs downloads, uploads and folder creation; every other request uses a new executor
		/// from ConnectorExecutorFactory.
		/// </summary>
		private IConnectorExecutor m_oExecutor;

		public BoxConnector(OAuthToken pToken, IConnectorExecutor pExecutor)
		{
			m_oToken = pToken;
			m_oExecutor = pExecutor;
		}

		public IConnectorExecutor Executor
		{
			get { return m_oExecutor; }
		}

		#region Get Methods
		/// <summary>
		/// Box has no lookup by path: the path is walked down from the root by name.
		/// </summary>
		public void GetEntity(string pFile, System.Action<ICloudEntry> pComplete, System.Action<int, string> pFailed, System.Threading.CancellationToken pToken)
		{
			ConnectorUtilities.GetEntityByPath(this, pFile, pComplete, pFailed, pToken);
		}

		public void GetEntity(ICloudEntry pFile, System.Action<ICloudEntry> pComplete, System.Action<int, string> pFailed, System.Threading.CancellationToken pToken)
		{
			// Files use the plain files endpoint. Folders switch to the folders endpoint with the
			// field list, so the reply carries item_collection for the listing.
			string url = BoxFilesApi + pFile.ID;

			if (pFile.IsDirectory || pFile is ICloudDirectory)
			{
				// Any failure reaches pComplete as null, never pFailed.
				url = BoxFoldersApi + pFile.ID + BoxFileFields;
				// pFile supplies the Path for the resulting directory and for its children.
				pComplete.Invoke(GetEntityByID<BoxFolder>(url, GetConnectionData(pToken), pToken, pFile));
			}
			else
			{
				pComplete.Invoke(GetEntityByID<BoxFileModel>(url, GetConnectionData(pToken), pToken, pFile));	
			}
		}

		/// <summary>
		/// Maps the root ("" or "/") to Box's root folder ID "0". Any other path is rooted under
		/// "All Files", so "a/b" becomes "All Files" joined to "a/b" with the platform separator.
		/// </summary>
		private static string NormalizeFolder(string pFolder)
		{
			if (string.IsNullOrEmpty(pFolder) || pFolder == "/")
			{
				return "0";
			}
			return System.IO.Path.Combine("All Files", pFolder);
		}

		/// <summary>
		/// Returns the parsed model only when its type is "error", in any case; a normal item body
		/// gives null. Any exception while parsing or reading the type is logged with the raw
		/// response and also yields null, so callers go on to parse the body as an item.
		/// </summary>
		private static BoxErrorModel GetError(string pResponse)
		{
			try
			{
                BoxErrorModel errorMdl = JsonConvert.DeserializeObject<BoxErrorModel>(pResponse);

                if (string.Compare(errorMdl.Type, "error", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return errorMdl;
                }
			}
			catch(Exception e)
			{
				LoggerUtilities.Logger.Log(e.ToString());
				LoggerUtilities.Logger.Log(string.Format("JSON response: {0}", pResponse));
			}

            return null;
		}

		/// <summary>
		/// Joins a parent folder name and a child name, treating the root name "All Files" as "/".
		/// For example ("All Files", "x") gives "/x", and ("Docs", "x") gives "Docs/x" with a '/'
		/// separator.
		/// </summary>
		private static string GetPath(string pFolder, string pName)
		{
			string path = (pFolder == "All Files") ? "/" : pFolder;
			return System.IO.Path.Combine(path, pName);
		}

		/// <summary>
		/// Maps the root ID "0" to "/"; any other value is returned unchanged.
		/// </summary>
		private static string GetPath(string pFolder)
		{
			return (pFolder == "0") ? "/" : pFolder;
		}

		/// <summary>
		/// The child's path is built from the parent's Name only, not from its full path.
		/// </summary>
		public static void AddFolderToListing(BaseFolderEntry pEntry, BaseFolderEntry pBoxFolder, BoxFolderListing pFolderListing)
		{
			BoxDirectory boxDirectory = new BoxDirectory
			{
				Name = pEntry.Name,
				Path = GetPath(pBoxFolder.Name, pEntry.Name),
				ID = pEntry.ID
			};

			pFolderListing.Entries.Add(boxDirectory);
		}

		/// <summary>
		/// Fetches the file's details by ID and adds the result. Errors go to a callback that drops
		/// them, so whatever GetFileByID returns is added, null included.
		/// </summary>
		public void AddFileToListing(BaseFolderEntry pEntry, BoxFolderListing pFolderListing, ConnectionData pConnData, CancellationToken pToken)
		{
			BoxFile boxFile = GetFileByID(pEntry.ID, (code, error) => {return;}, pConnData, pToken);
			pFolderListing.Entries.Add(boxFile);
		}

		/// <summary>
		/// A blocking lookup: the success callback stores the mapped file in a local that is
		/// returned after Execute. Transport failures are ignored and give null; pFailed hears only
		/// about error bodies.
		/// </summary>
		private static BoxFile GetFileByID(string pID, System.Action<int, string> pFailed, ConnectionData connData, CancellationToken pToken)
		{
			BoxFile boxFile = null;
			string url = BoxFilesApi + pID;

			IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.Execute(url, (c, res) => { boxFile = GetFileByIDFromResponse(res, pFailed, pToken); }, (c, code, error) => {return;}, connData, "GET", null);

			return boxFile;
		}

		/// <summary>
		/// Cancellation returns null with no callback, and an error body goes to pFailed when one
		/// is given. Any other body is deserialized outside a try block, so a malformed reply
		/// throws out of this method.
		/// </summary>
		private static BoxFile GetFileByIDFromResponse(ConnectionResponse pResponse, System.Action<int, string> pFailed, CancellationToken pToken)
		{
			if (WebUtilities.CheckCancelToken(pToken))
			{
				return null;
			}

			BoxErrorModel error = GetError(pResponse.Response);
			if (error != null)
			{
				if (pFailed != null)
				{
					WebUtilities.ExecuteFailedCallback(error.Status, error.Message, pFailed);
				}
				return null;
			}

			BoxFileModel bm = JsonConvert.DeserializeObject<BoxFileModel>(pResponse.Response);
			BoxFile boxFile = new BoxFile
			{
				Name = bm.Name,
				Path = bm.Path,
				Modified = bm.ModifiedAt,
				Size = bm.Size,
				ID = bm.ID
			};
			return boxFile;
		}

		/// <summary>
		/// One step of the walk from the root. It fetches folder pID, the root "0" on the first
		/// call, and passes the reply on, which either builds the listing or goes one level deeper.
		/// pIndex counts levels fetched and starts at 1 for the root. A transport failure, API
		/// error, cancellation or a name not found gives null.
		/// </summary>
		private BoxDirectory BuildDirectoryListing(string pFolder, string pLookupFolder, System.Action<int, string> pFailed, CancellationToken pToken, int pIndex = 1, string pID = "0")
		{
			BoxDirectory directory = null;
			IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor ();

			string uri = BoxFoldersApi + pID + BoxFileFields;

			ConnectionData connData = GetConnectionData(pToken);
			executor.Execute
			(
				uri, 
				(conn, response) => {directory = BuildDirectoryListingFromResponse(response, pFailed, pFolder, pLookupFolder, pIndex, pID, pToken); }, 
				(conn, code, error) => { return; }, 
				connData,
				"GET",
				null
			);


			return directory;
		}

		/// <summary>
		/// Splits the target on both separator kinds, e.g. "All Files/a/c" into ["All
		/// Files","a","c"], and tests the fetched folder against it. On a match the listing is
		/// built with GetPath(pFolder) as its path; otherwise the walk moves to the child named
		/// pLookupFolder.
		/// </summary>
		private BoxDirectory BuildDirectoryListingFromResponse(ConnectionResponse pResponse, System.Action<int, string> pFailed, string pFolder, string pLookupFolder, int pIndex, string pID, CancellationToken pToken)
		{
			BoxErrorModel error = GetError(pResponse.Response);
			if (error != null)
			{
				if (pFailed != null)
                {
                    WebUtilities.ExecuteFailedCallback(error.Status, error.Message, pFailed);
                }
				return null;
			}

			string[] folderParts = pFolder.Split(new char[]{System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar});
			BoxFolder myBoxFolder = JsonConvert.DeserializeObject<BoxFolder>(pResponse.Response);
			return (IsMyFolder(folderParts, myBoxFolder, pID, pIndex) ? GetBoxDirectory(myBoxFolder, GetPath(pFolder), pToken) : RecurseDirectory(myBoxFolder, pToken, pFolder, pLookupFolder, pIndex, folderParts, pFailed));
		}

		private static bool IsMyFolder(string[] pFolderParts, BaseFolderEntry pBoxFolder, string pID, int pIndex)
		{
			// The folder fetched at pIndex stands for part pIndex - 1, so only the folder at the last
			// part is compared with its name; a folder on the way with that name is walked through.
			bool nonRootFolderFound = (pIndex == pFolderParts.Length) && (string.Compare(pBoxFolder.Name, pFolderParts[pFolderParts.Length - 1], StringComparison.OrdinalIgnoreCase) == 0);
			// This covers a one-part path, where the target is the root: it must be named "All
			// Files" and carry the requested ID.
			bool rootFolderFound = (string.Compare(pBoxFolder.Name, "All Files", StringComparison.OrdinalIgnoreCase) == 0) && 
				(string.Compare(pBoxFolder.ID, pID, StringComparison.OrdinalIgnoreCase) == 0) &&
				pFolderParts.Length == 1;
			return nonRootFolderFound || rootFolderFound;
		}

		/// <summary>
		/// Each call returns a new ConnectionData holding only the Bearer header and the cancel
		/// token. Body, callbacks or a stream set on one request never reach another.
		/// </summary>
		private ConnectionData GetConnectionData(CancellationToken pToken)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			string bearerToken = string.Format("Bearer {0}", m_oToken.Token);
			headers.Add("Authorization", bearerToken);
			ConnectionData connData = new ConnectionData
			{
				Headers = headers,
				CancelToken = pToken
			};

			return connData;
		}

		/// <summary>
		/// Adds the progress callback and the file's known Size to the base connection data.
		/// </summary>
		private ConnectionData GetConnectionData(ICloudEntry pFile, System.Action<DownloadEventArgs> pDownloadCallback, CancellationToken pToken)
		{
			ConnectionData connData = GetConnectionData(pToken);
			connData.DownloadCallback = pDownloadCallback;
			connData.FileSize = pFile.Size;

			return connData;
		}

		/// <summary>
		/// Name, ID and modified time come from Box, but Path comes from the caller's entry.
		/// Children get pDirectory.FullPath as their Path, so the returned tree keeps the caller's
		/// path scheme.
		/// </summary>
		private BoxDirectory GetBoxDirectory(BoxFolder pFolder, ICloudEntry pDirectory, CancellationToken pToken)
		{
			BoxDirectory boxDirectory = new BoxDirectory
			{
				Name = pFolder.Name,
				ID = pFolder.ID,
				Modified = pFolder.ModifiedAt,
				Path = pDirectory.Path
			};
			PopulateBoxDirectory(pFolder, pDirectory.FullPath, boxDirectory, pToken);
			return boxDirectory;
		}

		/// <summary>
		/// Path is the parent of pFolder: "All Files/a" gives "All Files", and "/" gives an empty
		/// string. Children get pFolder itself as their Path.
		/// </summary>
		private BoxDirectory GetBoxDirectory(BoxFolder pBoxFolder, string pFolder, CancellationToken pToken)
		{
			BoxDirectory boxDirectory = new BoxDirectory
			{
				Name = pBoxFolder.Name,
				Path = (pFolder == "/") ? string.Empty : System.IO.Path.GetDirectoryName(pFolder),
				ID = pBoxFolder.ID
			};
			PopulateBoxDirectory(pBoxFolder, pFolder, boxDirectory, pToken);
			return boxDirectory;
		}

        /// <summary>
        /// Turns the folder's items into entries, page by page. The number of entries added so far
        /// is both the stop test against TotalCount and the next offset, so it counts on
        /// pBoxDirectory starting empty. Example: TotalCount 2500 with pages of 1000 fetches
        /// offsets 1000 and 2000, then stops at 2500. A failed or empty page ends the loop with the
        /// entries gathered so far.
        /// </summary>
        public void PopulateBoxDirectory(BoxFolder pFolder, string pFullPath, ICloudDirectory pBoxDirectory, CancellationToken pToken)
        {
            while (true)
            {
                foreach (BoxFolderItem boxItem in pFolder.Items.Entries)
                {
                    if (string.Compare(boxItem.Type, TYPE_FOLDER, true) == 0)
                    {
                        var boxDirectory = new BoxDirectory
                        {
                            Name = boxItem.Name,
                            ID = boxItem.ID,
                            Path = pFullPath,
                        };
                        pBoxDirectory.Entries.Add(boxDirectory);
                    }
                    else if (string.Compare(boxItem.Type, TYPE_FILE, true) == 0)
                    {
                        var cloudFile = new BoxFile
                        {
                            Name = boxItem.Name,
                            Path = pFullPath,
                            ID = boxItem.ID,
                            Modified = boxItem.ModifiedAt,
                            Size = boxItem.Size
                        };
                        pBoxDirectory.Entries.Add(cloudFile);
                    }
                    // There are some cases when boxItem.Type is "web_link"
                    // we'll treat it as regular file
                    else
                    {
                        // These entries get no ID and, not being ICloudFile, are skipped by
                        // FindFile.
                        var boxFile = new CloudFileEntry
                        {
                            Name = boxItem.Name,
                            Path = pFullPath,
                            Modified = boxItem.ModifiedAt,
                            Size = boxItem.Size
                        };
                        pBoxDirectory.Entries.Add(boxFile);
                    }
                }
                if (pFolder.Items.TotalCount == pBoxDirectory.Entries.Count)
                {
                    break;
                }
                else
                {
                    // the api limits number of items to 100 or 1000 so we may need to call get more
                    pFolder = GetMoreItems(pFolder, pToken, pBoxDirectory.Entries.Count);

                    // if it fails, just break
                    if (pFolder == null || pFolder.Items.Entries.Count == 0)
                    {
                        break;
                    }
                }
            }
        }

		/// <summary>
		/// Refetches the same folder from pOffset. It returns null on transport failure, an error
		/// body or cancellation.
		/// </summary>
		private BoxFolder GetMoreItems(BaseFolderEntry pBoxFolder, CancellationToken pToken, int pOffset)
		{
			string uri = BoxFoldersApi + pBoxFolder.ID + BoxFileFields + 
				string.Format("&offset={0}", pOffset);


			IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor ();

			BoxFolder folder = null;
			executor.Execute
			(
				uri, 
				(conn, response) => {folder = GetBoxFolderFromResponse(response, pToken); }, 
				(conn, code, error) => { return; }, 
				GetConnectionData(pToken),
				"GET",
				null
			);
			
			return folder;
		}

		private static BoxFolder GetBoxFolderFromResponse(ConnectionResponse pResponse, CancellationToken pToken)
		{
			if (WebUtilities.CheckCancelToken(pToken))
			{
				return null;
			}

			var error = GetError(pResponse.Response);
			return (error != null) ? null : JsonConvert.DeserializeObject<BoxFolder>(pResponse.Response);
		}

		
		/// <summary>
		/// Searches only the items in this reply for a folder named pLookupFolder, in any case, and
		/// continues the walk in the first match. tmpIndex picks the next name to look for and is
		/// held at the last part. For ["All Files","a","c"]: at pIndex 1 the match on "a" looks
		/// next for parts[2] "c" with pIndex 2. At pIndex 2 the match on "c" keeps parts[2] with
		/// pIndex 3, where IsMyFolder accepts it.
		/// </summary>
		private BoxDirectory RecurseDirectory (BoxFolder pBoxFolder, CancellationToken pToken, string pFolder, string pLookupFolder, int pIndex, string[] pFolderParts, Action<int, string> pFailed)
		{
			foreach (BoxFolderItem entry in pBoxFolder.Items.Entries) 
			{
				if (WebUtilities.CheckCancelToken(pToken))
				{
					return null;
				}
				if (string.Compare(entry.Type, TYPE_FOLDER, StringComparison.OrdinalIgnoreCase) == 0 &&
					string.Compare(entry.Name, pLookupFolder, StringComparison.OrdinalIgnoreCase) == 0)
				{
					int tmpIndex = pIndex;
					tmpIndex = (tmpIndex < pFolderParts.Length - 1) ? tmpIndex + 1: tmpIndex;
					return BuildDirectoryListing(pFolder, pFolderParts[tmpIndex], pFailed, pToken, ++pIndex, entry.ID);
				}
			}
			return null;
		}

		/// <summary>
		/// Builds an entry for root ID "0" with Path "/" and an empty name. Its FullPath "/"
		/// becomes the Path of every child.
		/// </summary>
		public void GetRootDirectory(System.Action<ICloudDirectory> pComplete, Action<int, string> pFailed, System.Threading.CancellationToken pToken)
		{
			var boxDirectory = new BoxDirectory
			{
				Name = string.Empty,
				Path = "/",
				ID = "0"
			};
			GetDirectory(boxDirectory, pComplete, pFailed, pToken);
		}

		/// <summary>
		/// Only a BoxDirectory is fetched; any other directory type gets no callback at all. A null
		/// fetch result is reported as 404.
		/// </summary>
		public void GetDirectory(ICloudDirectory pDirectory, System.Action<ICloudDirectory> pComplete, Action<int, string> pFailed, System.Threading.CancellationToken pToken)
		{
			BoxDirectory boxDirectory = pDirectory as BoxDirectory;
			if (boxDirectory != null)
			{
				string url = BoxFoldersApi + boxDirectory.ID + BoxFileFields;
				ConnectionData connData = GetConnectionData(pToken);
				ICloudDirectory directory = GetEntityByID<BoxFolder>(url, connData, pToken, pDirectory) as ICloudDirectory;
				if (directory != null)
				{
					// A root that comes back named "All Files" under Path "/" has FullPath "/All
					// Files"; clearing the name brings its FullPath back to "/".
					if (directory.FullPath == "/All Files")
					{
						directory.Name = string.Empty;
					}
					pComplete.Invoke(directory);
				}
				else
				{
					pFailed.Invoke(404, "Unable to get box entity: " + boxDirectory.ID);
				}
			}
		}

		/// <summary>
		/// A blocking fetch shared by GetEntity, GetDirectory and GetFile. TModel picks the folder
		/// or file model, and dropped transport failures leave null.
		/// </summary>
		private ICloudEntry GetEntityByID<TModel>(string pUrl, ConnectionData pConnectionData, CancellationToken pToken, ICloudEntry pDirectory)
		{
			ICloudEntry cloudEntry = null;

			IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.Execute
			(
				pUrl, 
				(conn, response) => {cloudEntry = GetEntityFromResponse<TModel>(response, pToken, pDirectory); }, 
				(conn, code, error) => {return;}, 
				pConnectionData,
				"GET",
				null
			);
		
			return cloudEntry;
		}

		/// <summary>
		/// Cancellation and error bodies give null silently, while deserialization faults are
		/// logged with the body and give null. A TModel other than BoxFolder or BoxFileModel also
		/// yields null. Folders need a non-null pDirectory, because its Path is read.
		/// </summary>
		private ICloudEntry GetEntityFromResponse<TModel>(ConnectionResponse pResponse, CancellationToken pToken, ICloudEntry pDirectory)
		{
			if (WebUtilities.CheckCancelToken(pToken))
			{
				return null;
			}

			BoxErrorModel error = GetError(pResponse.Response);
			if (error != null)
			{
				return null;
			}

			try
			{
				var item = JsonConvert.DeserializeObject<TModel>(pResponse.Response);
				if (item is BoxFolder)
				{
					return GetBoxDirectory(item as BoxFolder, pDirectory, pToken);
				}
				else if (item is BoxFileModel)
				{
					return GetBoxFile(item as BoxFileModel);
				}
			}
			catch (Exception e)
			{
				LoggerUtilities.Logger.Log(e.ToString());
				LoggerUtilities.Logger.Log(string.Format("JSON response: {0}", pResponse.Response));
			}

			return null;
		}

		private static BoxFile GetBoxFile(BoxFileModel pBoxModel)
		{
			BoxFile boxFile = new BoxFile
			{
				Name = pBoxModel.Name,
				Path = pBoxModel.Path,
				ID = pBoxModel.ID,
				Modified = pBoxModel.ModifiedAt,
				Size = pBoxModel.Size

			};
			return boxFile;
		}

		/// <summary>
		/// Only a BoxFile is refetched; other file types get no callback. A null result is reported
		/// with code -1.
		/// </summary>
		public void GetFile(ICloudFile pFile, System.Action<ICloudFile> pComplete, Action<int, string> pFailed, System.Threading.CancellationToken pToken)
		{
			BoxFile boxFile = pFile as BoxFile;
			if (boxFile != null)
			{
				string url = BoxFilesApi + boxFile.ID;
				ConnectionData connData = GetConnectionData(pToken);
				ICloudFile file = GetEntityByID<BoxFileModel>(url, connData, pToken, pFile) as ICloudFile;
				if (file != null)
				{
					pComplete.Invoke(file);
				}
				else
				{
					pFailed.Invoke(-1, "Unable to get box entity: " + boxFile.ID);
				}
			}
		}

		/// <summary>
		/// An entry that is not a file, whether a folder or null, is reported as file not found.
		/// </summary>
		public void GetFile(string pFile, System.Action<ICloudFile> pComplete, Action<int, string> pFailed, System.Threading.CancellationToken pToken)
		{
			GetEntity(pFile, (entry) =>
			{
				if (entry is ICloudFile)
					pComplete.Invoke(entry as ICloudFile);
				else
					WebUtilities.FileNotFoundError(pFailed);
			}, pFailed, pToken);
		}
		#endregion

		#region Downloads
		/// <summary>
		/// Runs the lookup and the download inside the stored executor. A file that is not a
		/// BoxFile becomes null and is dropped with no callback.
		/// </summary>
		public void DownloadFile(ICloudFile pFile, string pSaveLocation, System.Action<DownloadEventArgs> pDownloadCallback, System.Action pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			m_oExecutor.Execute(() => 
			{ 
				ExecuteFindFileIDAndDownload(pFile as BoxFile, pSaveLocation, pDownloadCallback, pComplete, pError, pToken); 
			});
		}

		private void ExecuteFindFileIDAndDownload(CloudFileEntry pFile, string pSaveLocation, System.Action<DownloadEventArgs> pDownloadCallback, System.Action pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			if (pFile == null)
			{
				return;
			}

			// A missing or "0" ID means the file is found by path; if it is not found, 404 is
			// reported and nothing is downloaded.
			if (pFile.ID == null || pFile.ID == "0")
			{
				pFile = FindFile(pFile.FullPath, pError, pToken);
				if (pFile == null)
				{
					WebUtilities.FileNotFoundError(pError);
					return;
				}
			}
			DownloadFileInternal(pFile, pSaveLocation, pDownloadCallback, pComplete, pError, pToken);
		}

		private BoxFile FindFile(string pFile, System.Action<int, string> pError, CancellationToken pToken)
		{
			// Rooting under "All Files" makes the first path part the root; for "a/b.txt" or
			// "/a/b.txt" the folder is "All Files/a" and the first lookup is "a".
			string allFilesFolder = System.IO.Path.Combine("All Files", pFile.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
			string boxFolder = System.IO.Path.GetDirectoryName(allFilesFolder);
			string[] pathParts = boxFolder.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
			// For a file at the root the folder is just "All Files", so there is no part 1 and the
			// lookup name stays empty. IsMyFolder then matches the root on the first fetch.
			string lookupFolder = (pathParts != null && pathParts.Length > 1) ? pathParts[1] : string.Empty;
			// Only this last segment is matched, case-insensitively, against files in the resolved
			// folder. Folders and entries that are not ICloudFile are skipped, and the first match
			// wins.
			string fileName = System.IO.Path.GetFileName(pFile);

			BoxDirectory boxDir = BuildDirectoryListing(boxFolder, lookupFolder, pError, pToken);

			if (boxDir != null)
			{
				foreach (ICloudEntry fileEntry in boxDir.Entries)
				{
					if (WebUtilities.CheckCancelToken(pToken))
					{
						return null;
					}
					if (fileEntry is ICloudFile)
					{
						BoxFile innerBoxFile = fileEntry as BoxFile;
						if (string.Compare(innerBoxFile.Name, fileName, StringComparison.OrdinalIgnoreCase) == 0)
						{
							return innerBoxFile;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Downloads by ID into pSaveLocation on a new executor. Completion and failure go straight
		/// to pComplete and pError.
		/// </summary>
		private void DownloadFileInternal(CloudFileEntry pFile, string pSaveLocation, System.Action<DownloadEventArgs> pDownloadCallback, System.Action pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			IConnectorExecutor executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			string uri = string.Format(BoxFileDownloadApi, pFile.ID);

			ConnectionData connData = GetConnectionData(pFile, pDownloadCallback, pToken);
			executor.ExecuteDownload(uri, pSaveLocation, connData, (conn, response) => { pComplete.Invoke(); },  (conn, code, error) => { pError.Invoke(code, error); }, "GET", null);
		}
		#endregion

		#region Uploads
		public void UploadFile(ICloudEntry pParentFolder, string pFileName, string pLocalFile, System.Action<UploadEventArgs> pUploadCallback, System.Action<string> pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			// Only the last segment of this combined path is used, as the uploaded name.
			string filePath = System.IO.Path.Combine(pParentFolder.FullPath, pFileName);
			m_oExecutor.Execute(() =>
			{
				// The local file is opened here, before the parent is fetched.
				ConnectionData connData = GetConnectionDataForUpload(pLocalFile, pUploadCallback, pToken);
				string uploadUrl = BoxFileUploadApi;

				BoxDirectory parentDir = null;
				// A blocking parent fetch: parentDir is set only if GetDirectory completes before
				// it returns.
				GetDirectory(pParentFolder as ICloudDirectory, (dir) => { parentDir = dir as BoxDirectory; }, pError, pToken);

				// A failed fetch has been reported through pError, and the file opened for the upload is
				// closed; a parent that is not a BoxDirectory is not fetched, and the file goes into its
				// ID as a new file.
				if (parentDir == null && pParentFolder is BoxDirectory)
				{
					connData.UploadFileStream.Dispose();
					return;
				}

				// A file already in the parent with exactly pFileName (ordinal, case-sensitive)
				// makes the upload a new version of it. Otherwise the upload goes to the plain URL
				// as a new file.
				BoxFile myFile = parentDir?.Entries.Find(d=> d.Name == pFileName && d is BoxFile) as BoxFile;

				if (myFile != null)
				{
					uploadUrl = string.Format(BoxFileUploadNewVersionApi, myFile.ID);
				}
			
				var packetBuilder = new BoxMultiPartPacketBuilder(System.IO.Path.GetFileName(filePath), pParentFolder.ID);
				MultiPartUploader uploader = new MultiPartUploader(uploadUrl, connData, packetBuilder);
				string pRes = uploader.MultipartUpload();

				// The uploader's string reaches pComplete unparsed, with no GetError check.
				pComplete.Invoke(pRes);
			});
		}

		/// <summary>
		/// Opens the file for reading while others may still read it. The file's length becomes
		/// FileSize, and the stream is stored in the connection data, which the caller then owns.
		/// An unreadable file throws from the FileStream constructor.
		/// </summary>
		public ConnectionData GetConnectionDataForUpload(string pLocalFile, System.Action<UploadEventArgs> pUploadCallback, CancellationToken pToken)
		{
			ConnectionData connData = GetConnectionData(pToken);
			var fi = new FileInfo(pLocalFile);
			Stream fs = new FileStream(pLocalFile, FileMode.Open, FileAccess.Read, FileShare.Read);

			connData.UploadCallback = pUploadCallback;
			connData.FileSize = fi.Length; 
			connData.UploadFileStream = fs;

			return connData;
		}

		/// <summary>
		/// POSTs a JSON BoxFolder carrying the parent ID and only the last segment of pFolderName,
		/// so "a/b" creates "b".
		/// </summary>
		public void CreateFolder(ICloudDirectory pParentDirectory, string pFolderName, Action<ICloudDirectory> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			var connData = GetConnectionData(pToken);
			ParentFolder parent = new ParentFolder
			{
				ID = pParentDirectory.ID
			};

			string folderName = System.IO.Path.GetFileName(pFolderName);

			BoxFolder folder = new BoxFolder
			{
				Parent = parent,
				Name = folderName
			};
			
			connData.Body = JsonConvert.SerializeObject(folder);

			m_oExecutor.Execute(BoxFoldersApi, (conn, response) => { HandleCreateFolderResponse(response, pComplete, pError, pParentDirectory.FullPath); },  
												(conn, code, error) => { pError.Invoke(code, error); }, connData, "POST", null);
		}

		/// <summary>
		/// The new directory's Path is the parent's FullPath; its name, ID and modified time come
		/// from Box's reply.
		/// </summary>
		private static void HandleCreateFolderResponse(ConnectionResponse pResponse, System.Action<ICloudDirectory> pComplete, Action<int, string> pError, string pPath)
		{
			var error = GetError(pResponse.Response);
			if (error != null)
			{
				pError.Invoke(error.Status, error.Message);
				return;
			}

			var newFolder = JsonConvert.DeserializeObject<BoxFolder>(pResponse.Response);
			var directory = new BoxDirectory
			{
				Name = newFolder.Name,
				Path = pPath,
				ID = newFolder.ID,
				Modified = newFolder.ModifiedAt
			};
			pComplete.Invoke(directory);
		}
		#endregion

		#region Deletes
		public void DeleteFolder(ICloudEntry pFolder, System.Action<ConnectionResponse> pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			// recursive=true asks Box to delete the folder together with its contents. The raw
			// response goes to pComplete without a GetError check.
			string deleteFolderApi = BoxFoldersApi + pFolder.ID + "?recursive=true";
			var executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.Execute
			(
				deleteFolderApi, 
				(conn, response) => { pComplete.Invoke(response); }, 
				(conn, code, error) => { pError.Invoke(code, error); }, 
				GetConnectionData(pToken),
				"DELETE",
				null
			);
		}

		public void DeleteFile(ICloudEntry pFile, System.Action<ConnectionResponse> pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			// As with folders, pComplete receives the raw response unchecked.
			string deleteFileApi = BoxFilesApi + pFile.ID;
			var executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.Execute
			(
				deleteFileApi, 
				(conn, response) => { pComplete.Invoke(response); }, 
				(conn, code, error) => { pError.Invoke(code, error); }, 
				GetConnectionData(pToken),
				"DELETE",
				null
			);
		}
		#endregion
	}
}
