/*
 * A thin front end that hands every call, unchanged, to the connector given to its constructor.
 * Results and failures come back only through the callbacks passed in, so threading, paging and
 * error codes are the connector's.
 */
using System;
using System.Threading;

namespace TelbeNix
{
	public class CloudClient
	{
		private ICloudConnector m_oConnector;

		public CloudClient(ICloudConnector pConnector)
		{
			m_oConnector = pConnector;
		}
			
		/// <summary>
		/// For BoxConnector this executor runs downloads, uploads and folder creation.
		/// </summary>
		public IConnectorExecutor Executor
		{
			get { return m_oConnector.Executor; }
		}

		#region Get
		public void GetRootDirectory(Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			m_oConnector.GetRootDirectory(pComplete, pFailed, pToken);
		}

		public void GetEntity(ICloudEntry pEntity, System.Action<ICloudEntry> pComplete, System.Action<int, string> pFailed, CancellationToken pToken)
		{
			m_oConnector.GetEntity(pEntity, pComplete, pFailed, pToken);
		}

		/// <summary>
		/// Path lookup; BoxConnector resolves it by walking folder names from its root.
		/// </summary>
		public void GetEntity(string pEntity, System.Action<ICloudEntry> pComplete, System.Action<int, string> pFailed, CancellationToken pToken)
		{
			m_oConnector.GetEntity(pEntity, pComplete, pFailed, pToken);
		}

		public void GetDirectory(ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			m_oConnector.GetDirectory(pDirectory, pComplete, pFailed, pToken);
		}

		public void GetFile(ICloudFile pFile, System.Action<ICloudFile> pComplete, System.Action<int, string> pFailed, CancellationToken pToken)
		{
			m_oConnector.GetFile(pFile, pComplete, pFailed, pToken);
		}

		/// <summary>
		/// BoxConnector reports a path that resolves to anything but a file as not found.
		/// </summary>
		public void GetFile(string pFile, System.Action<ICloudFile> pComplete, System.Action<int, string> pFailed, CancellationToken pToken)
		{
			m_oConnector.GetFile(pFile, pComplete, pFailed, pToken);
		}
		#endregion

		/// <summary>
		/// BoxConnector finds a missing or "0" ID by path before downloading.
		/// </summary>
		public void DownloadFile(ICloudFile pFile, string pSaveLocation, System.Action<DownloadEventArgs> pDownloadCallback, System.Action pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			m_oConnector.DownloadFile(pFile, pSaveLocation, pDownloadCallback, pComplete, pError, pToken);
		}

		#region Uploads
		/// <summary>
		/// BoxConnector fetches this parent's listing to choose between a new file and a new
		/// version.
		/// </summary>
		public void UploadFile(ICloudEntry pParentDirectory, string pFileName, string pLocalFile, System.Action<UploadEventArgs> pUploadCallback, System.Action<string> pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			m_oConnector.UploadFile(pParentDirectory, pFileName, pLocalFile, pUploadCallback, pComplete, pError, pToken);
		}

		public void CreateFolder(ICloudDirectory pParentDirectory, string pFolderName, System.Action<ICloudDirectory> pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			m_oConnector.CreateFolder(pParentDirectory, pFolderName, pComplete, pError, pToken);
		}
		#endregion

		#region Deletes
		/// <summary>
		/// BoxConnector deletes a folder together with its contents.
		/// </summary>
		public void DeleteFolder(ICloudEntry pFolder, System.Action<ConnectionResponse> pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			m_oConnector.DeleteFolder(pFolder, pComplete, pError, pToken);
		}

		public void DeleteFile(ICloudEntry pFile, System.Action<ConnectionResponse> pComplete, System.Action<int, string> pError, CancellationToken pToken)
		{
			m_oConnector.DeleteFile(pFile, pComplete, pError, pToken);
		}
		#endregion
	}
}
