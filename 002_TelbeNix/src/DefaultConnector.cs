/*
 * Implements ICloudConnector with no behaviour: every operation returns at once without using its
 * arguments or invoking any success or failure callback, and both Consumer and Executor return
 * null. Code handed this connector gets neither a result nor an error from any call. It must not
 * expect Executor to run work.
 */
using System;
using System.Threading;

using TelbeNix.OAuth;
using System.Xml.Serialization;

using Mirilix.PDF;
using Mirilix.PDF.Util;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TelbeNix
{
	public class DefaultConnector : ICloudConnector
	{

#region ICloudConnector
		/// <summary>
		/// The cancellation token is ignored like the rest, since nothing is started that could be
		/// cancelled.
		/// </summary>
		public void GetEntity( string pFile, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken )
		{
		}

		public void GetEntity(ICloudEntry pFile, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
		}

		public void GetRootDirectory( Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken )
		{
		}

		public void GetDirectory( ICloudDirectory pDirectory, Action<ICloudDirectory> pComplete, Action<int, string> pFailed, CancellationToken pToken )
		{
		}

		public void GetFile( string pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken )
		{
		}

		public void GetFile(ICloudFile pFile, Action<ICloudFile> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
		}

		public void DownloadFile(ICloudFile pFile, string pSaveLocation, Action<DownloadEventArgs> pDownloadCallback, Action pComplete, Action<int, string> pError, CancellationToken pToken)
		{
		}

		public void UploadFile(ICloudEntry pParentDirectory, string pFileName, string pLocalFile, Action<UploadEventArgs> pUploadCallback, Action<string> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
		}

		public void CreateFolder(ICloudDirectory pParentFolder, string pFolderName, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
		}

		public void CreateFolder(ICloudDirectory pParentFolder, string pFolderName, Action<ICloudDirectory> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
		}

		public void DeleteFolder(ICloudEntry pFolder, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
		}

		public void DeleteFile(ICloudEntry pFile, Action<ConnectionResponse> pComplete, Action<int, string> pError, CancellationToken pToken)
		{
		}

		/// <summary>
		/// There is no OAuth consumer here, so callers reading Consumer must handle null.
		/// </summary>
		public IOAuthConsumer Consumer
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns null, so calling a method on Executor for this connector throws
		/// NullReferenceException.
		/// </summary>
		public IConnectorExecutor Executor
		{
			get
			{
				return null;
			}
		}
#endregion
	}
}
