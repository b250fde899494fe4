using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using TelbeNix.WebDAV;

namespace TelbeNix
{
	/// <summary>
	/// WebDAV connector: paths below the server address given by the account, listed with
	/// PROPFIND, read with GET, written with PUT and MKCOL and removed with DELETE, every request
	/// carrying the account's credentials. Results and failures arrive through the callbacks.
	/// </summary>
	public class WebDAVConnector : ICloudConnector
	{
		private readonly IConnectorExecutor m_oExecutor;
		private readonly Uri m_oBase;
		private readonly NetworkCredential m_oCredentials;

		public WebDAVConnector(IConnectorExecutor pExecutor, string pUrl, NetworkCredential pCredentials)
		{
			m_oExecutor = pExecutor;
			m_oBase = new Uri(pUrl.TrimEnd('/') + "/");
			m_oCredentials = pCredentials;
		}

		public IConnectorExecutor Executor
		{
			get { return m_oExecutor; }
		}

		/// <summary>
		/// The address of a path such as "/a/b c.pdf" below the server address.
		/// </summary>
		private string GetUrl(string pPath)
		{
			string path = (pPath ?? string.Empty).Replace('\\', '/').Trim('/');
			return m_oBase.AbsoluteUri + string.Join("/", path.Split('/').Select(Uri.EscapeDataString));
		}

		private ConnectionData GetConnectionData(CancellationToken pToken)
		{
			return new ConnectionData
			{
				Credentials = m_oCredentials,
				CancelToken = pToken,
				Headers = new Dictionary<string, string>()
			};
		}

		private static WebDAVEntry CreateEntry(WebDAVResource pResource)
		{
			WebDAVEntry entry = pResource.IsCollection ? (WebDAVEntry)new WebDAVDirectory() : new WebDAVFile();
			entry.Name = (pResource.Path == "/") ? string.Empty : System.IO.Path.GetFileName(pResource.Path);
			entry.Path = (pResource.Path == "/") ? "/" : System.IO.Path.GetDirectoryName(pResource.Path).Replace('\\', '/');
			entry.ID = pResource.Href;
			entry.Size = pResource.Length;
			entry.Modified = pResource.Modified.ToLocalTime();
			return entry;
		}

		/// <summary>
		/// PROPFIND on a path: Depth 0 gives the entry alone, Depth 1 a collection with its children.
		/// </summary>
		private void PropFind(string pPath, int pDepth, Action<WebDAVEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			ConnectionData connData = GetConnectionData(pToken);
			connData.Headers["Depth"] = pDepth.ToString();
			connData.Headers["Content-Type"] = "application/xml; charset=utf-8";
			connData.Body = WebDAVMultiStatus.PROPFIND_BODY;

			m_oExecutor.Execute(GetUrl(pPath), (conn, response) =>
			{
				List<WebDAVResource> resources;
				try
				{
					resources = WebDAVMultiStatus.Parse(response.Response, m_oBase);
				}
				catch (System.Xml.XmlException e)
				{
					WebUtilities.ExecuteFailedCallback(-1, e.Message, pFailed);
					return;
				}
				if (resources.Count == 0)
				{
					WebUtilities.FileNotFoundError(pFailed);
					return;
				}
				// The first response is the resource asked for; any others are its children.
				WebDAVEntry entry = CreateEntry(resources[0]);
				WebDAVDirectory directory = entry as WebDAVDirectory;
				if (directory != null)
				{
					foreach (WebDAVResource child in resources.Skip(1))
					{
						if (WebUtilities.CheckCancelToken(pToken))
							return;
						directory.Entries.Add(CreateEntry(child));
					}
				}
				pComplete(entry);
			},
			(conn, code, error) => WebUtilities.ExecuteFailedCallback(code, error, pFailed),
			connData, WebHttpMethod.PROPFIND);
		}

		#region Get
		public void GetEntity(string pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			PropFind(pEntity, 1, pComplete, pFailed, pToken);
		}

		public void GetEntity(ICloudEntry pEntity, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			GetEntity(pEntity.FullPath, pComplete, pFailed, pToken);
		}

		public void GetRootDirectory(Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			GetDirectory("/", pComplete, pFailed, pToken);
		}

		public void GetDirectory(ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			GetDirectory(pDirectory.FullPath, pComplete, pFailed, pToken);
		}

		/// <summary>
		/// A path that is a file rather than a collection reports 404.
		/// </summary>
		private void GetDirectory(string pPath, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			PropFindAs(pPath, 1, pComplete, pFailed, pToken);
		}

		public void GetFile(string pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			PropFindAs(pFile, 0, pComplete, pFailed, pToken);
		}

		/// <summary>
		/// An entry of another kind than the one asked for reports 404.
		/// </summary>
		private void PropFindAs<T>(string pPath, int pDepth, Action<T> pComplete, Action<int, string> pFailed, CancellationToken pToken) where T : class
		{
			PropFind(pPath, pDepth, entry =>
			{
				if (entry is T found)
					pComplete(found);
				else
					WebUtilities.FileNotFoundError(pFailed);
			}, pFailed, pToken);
		}

		public void GetFile(ICloudFile pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			GetFile(pFile.FullPath, pComplete, pFailed, pToken);
		}
		#endregion

		#region Transfers
		/// <summary>
		/// The target folder is created first; a failed download leaves no partial file.
		/// </summary>
		public void DownloadFile(ICloudFile pFile, string pSaveLocation, Action<DownloadEventArgs> pDownloadCallback, Action pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(pSaveLocation));
			ConnectionData connData = GetConnectionData(pToken);
			connData.DownloadCallback = pDownloadCallback;
			connData.FileSize = pFile.Size;

			m_oExecutor.ExecuteDownload(GetUrl(pFile.FullPath), pSaveLocation, connData,
				(conn, response) => pComplete(),
				(conn, code, error) =>
				{
					if (File.Exists(pSaveLocation))
						File.Delete(pSaveLocation);
					pError(code, error);
				});
		}

		/// <summary>
		/// PUT replaces a file of the same name; pComplete receives the server's reply text.
		/// </summary>
		public void UploadFile(ICloudEntry pParentDirectory, string pFileName, string pLocalFile, Action<UploadEventArgs> pUploadCallback, Action<string> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			ConnectionData connData = GetConnectionData(pToken);
			connData.UploadCallback = pUploadCallback;
			connData.FileSize = new FileInfo(pLocalFile).Length;
			connData.Headers["Content-Type"] = "application/octet-stream";

			m_oExecutor.ExecuteUpload(GetUrl(pParentDirectory.FullPath + "/" + pFileName), pLocalFile, connData,
				(conn, response) => pComplete(response.Response),
				(conn, code, error) => pError(code, error));
		}
		#endregion

		#region Changes
		public void CreateFolder(ICloudDirectory pParentDirectory, string pFolderName, Action<ICloudDirectory> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			WebDAVDirectory directory = new WebDAVDirectory
			{
				Name = pFolderName,
				Path = pParentDirectory.FullPath,
				Modified = DateTime.Now
			};

			m_oExecutor.Execute(GetUrl(directory.FullPath),
				(conn, response) => pComplete(directory),
				(conn, code, error) => pError(code, error),
				GetConnectionData(pToken), "MKCOL");
		}

		/// <summary>
		/// DELETE removes a collection with everything in it.
		/// </summary>
		public void DeleteFolder(ICloudEntry pFolder, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			m_oExecutor.Execute(GetUrl(pFolder.FullPath),
				(conn, response) => pComplete(response),
				(conn, code, error) => pError(code, error),
				GetConnectionData(pToken), WebHttpMethod.Delete);
		}

		public void DeleteFile(ICloudEntry pFile, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
			DeleteFolder(pFile, pComplete, pError, pToken);
		}
		#endregion
	}
}
