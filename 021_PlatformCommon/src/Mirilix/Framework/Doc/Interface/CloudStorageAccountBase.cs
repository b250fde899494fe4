using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Threading;

using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mirilix.Framework.Doc.Interface;
using SelleTro.Logging;
using Mirilix.Apple.PDF;
using static Mirilix.PDF.APreferences;
using Mirilix.PDF.Utilites;
using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;

#if iOS
using PlatformCommon.iOSCore;
#endif
#if MAC
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
#endif


using TelbeNix;
using PlatformCommon;

namespace Mirilix.Framework.Doc.Interface
{
	// This class provides the base implementation for the cloud storage provider functionality.

    public class CloudStorageServiceCredentials
    {
        public CloudStorageServiceCredentials() 
            : this(string.Empty, string.Empty, string.Empty, string.Empty)
        {

        }

        public CloudStorageServiceCredentials(string pUserName, string pPassword, string pUrl, string pProjectID)
        {
            Username = pUserName;
            Password = pPassword;
            Url = pUrl;
            ProjectID = pProjectID;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public string Url { get; set; }
        public string ProjectID { get; set; }
    }
	
	public abstract class CloudStorageAccountBase : ACloudStorageAccount 
	{
		private FilenameMonitor m_oFilenameMonitor;

		protected CloudStorageAccountBase() : base()
		{
		}

		protected CloudStorageAccountBase(CloudStorageServiceCredentials pCreds) : base(pCreds)
		{
			UpdateService();
        }

        protected CloudStorageAccountBase(ACloudStorageAccountDescriptor pDescriptor) : base(pDescriptor)
        {
            UpdateService();
        }

        public virtual string EncodePath(string pPath)
        {
            return pPath;
        }

		// The cancellation token.
		protected CancellationToken Token { get; set; }

		/// <summary>
		/// Remove the existing authentication token.  This is required for some services that support
		/// refresh tokens.  Some of these services (e.g. Box) will allow multiple refresh tokens per
		/// user/client ID.  This may eventually lead to users reaching the maximum number of refresh
		/// tokens.  Logging out will allow users to remove old refresh tokens.
		/// </summary>
		public override void RevokeAuthenticationToken()
		{
			CurrentState.State = CloudStorageStateType.AuthenticationTokenRevoked;
			CurrentState.Message = CloudStorageStateManager.GetMessageForState(CurrentState.State);
			AuthenticationToken = null;
		}
		
		protected void SaveAuthenticationTokenElement(XmlTextWriter pXmlTextWriter)
		{
			if (AuthenticationToken != null)
			{
				pXmlTextWriter.WriteElementString(NODE_AUTHENTICATION_TOKEN, APreferences.Keg.EncodePassword(AuthenticationToken.ToString()));
			}
		}
		
		protected TelbeNix.OAuth.OAuthToken LoadAuthToken(XElement pXmlNode)
		{
			var authTokenStatus = pXmlNode.Element(NODE_AUTHENTICATION_TOKEN);
			if (authTokenStatus == null)
			{
				return null;
			}

			var tokenString = APreferences.Keg.DecodePassword(authTokenStatus.Value);
			return Service.Authenticator.ParseToken(tokenString);
		}

		protected void AuthenticateHttp(CancellationToken pToken, string pUrl, string pErrorMsgFormat)
		{
			var credential = new NetworkCredential(Credentials.Username, Credentials.Password);
			var connData = new ConnectionData
			{
                Credentials = credential,
				CancelToken = pToken
			};
            
			if (!CheckReachability())
			{
				return;
			}

			var executor = ConnectorExecutorFactory.Factory.CreateExecutor();
			executor.Execute(pUrl, (conn, response) =>
			{
				if (WebUtilities.IsErrorHttpStatusCode(response.StatusCode))
				{
					throw new CloudConnectorException(response.StatusCode, WebUtilities.GetMessageForStatusCode(response.StatusCode));
				}
			},
			(conn, code, error) =>
			{
				var message = string.Format(pErrorMsgFormat, code, error);
				Close(pToken);

				throw new CloudConnectorException(code, error);
			}, connData, "OPTIONS", null);
		}
			
		public override string AccountCaption
		{
			get
			{
				return Credentials.Username;
			}
		}
				
		public override bool IsLoggedIn
		{
			get
			{
				return Connector != null;
			}
		}
		

		/// <summary>
		/// Gets the location of the data store (CloudData).
		/// </summary>
		public override string DataStoreLocation 
		{
			get
			{
				string dataStoreLocation = Path.Combine(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(Mirilix.Core.Utilities.IO.BBFolders.Revu).DirectoryPath, "CloudData");
			
		
				dataStoreLocation = Path.Combine(dataStoreLocation, Name, AccountCaption);
				return dataStoreLocation;
			}
		}
		
		/// <summary>
		/// Creates the account hash.
		/// </summary>
		/// <remarks>
		/// this is used to create a unique name for every account and is used for the datastore location.
		/// </remarks>
		public override string CreateAccountHash()
		{
			return GetSHA1(Name + "!" + Credentials.Username);
		}
		
		/// <summary>
		/// Gets the location of the all of the sync files.
		/// </summary>
		public override string SyncFileLocation
		{
			get
			{
				string dataStoreLocation = Path.Combine(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateDirectorySourceFactory().Create(Mirilix.Core.Utilities.IO.BBFolders.Revu).DirectoryPath, "CloudData");
			
		
				return Path.Combine(dataStoreLocation, SyncFileDirectory, Name, AccountCaption);
			}
		}
		
		#region Accessor Members
		
		public virtual bool CheckAccessTokenResponse(string pResponse)
		{
			return true;
		}
		
		public static bool CheckReachabilityInternal()
		{
			return Factory.Reachability.CheckReachability();
		}

		/// <summary>
		/// Checks the reachability.
		/// </summary>
		/// <returns>
		/// <c>true</c>, if the target server URL is reachable, <c>false</c> if it is not.
		/// </returns>
		public override bool CheckReachability()
		{
			return CheckReachabilityInternal();
		}

		public override bool AbleToLogin()
		{
			return CurrentState.State == CloudStorageStateType.OK || CurrentState.State == CloudStorageStateType.UserCanceled;
		}
		
		#endregion

		#region File operations
		
		public override ACloudStorageEntity GetEntity(string pCloudDirectoryName, string pCloudFileName, string pLocalPath, CancellationToken pToken)
		{
			ACloudStorageEntity document = null;
			var cloudPath = Path.Combine(pCloudDirectoryName, pCloudFileName);

            var statusCode = (int)HttpStatusCode.OK;
            var message = string.Empty;

			GetEntity(cloudPath, entity => 
		    {
				document = CreateCloudStorageEntity(entity);
			},
            (code, msg) =>
            {
                statusCode = code;
                message = msg;
            }, pToken);

            if (WebUtilities.IsErrorHttpStatusCode(statusCode))
            {
                CloudUtilities.ThrowConnectorException(statusCode, message);
            }

			return document;
		}
		
		public override ACloudStorageEntity DownloadEntity(ACloudStorageDocument pCloudDoc, string pFileName, string pTargetPath, CancellationToken pToken)
        {
            using (FilenameMonitor pm = m_oFilenameMonitor = new FilenameMonitor())
            {
                try
                {
                    m_oFilenameMonitor.Document = pCloudDoc;
                    pCloudDoc.FileProgress = 0f;
                    ICloudOperation<DownloadLinkedEntityResponse> op = new DownloadLinkedEntityOperation(pCloudDoc, pFileName, m_oFilenameMonitor, pTargetPath, pToken);

                    var resp = CloudStorageServiceManager.Conductor.Execute(op);
                    if (resp != null && resp.CloudEntity != null)
                    {
                        return resp.CloudEntity;
                    }
                }
                finally
                {
                    pCloudDoc.FileProgress = -1f;
                }
            }

			return null;
		}

		public override ACloudStorageFolder GetDocuments(GetDocumentsParameters pParameters)
		{
            PDFUtil.Report.TimerStart("CloudStorageAccount.GetDocuments(cloudDoc)");
            var w = new Stopwatch();
            w.Start();
            ICloudOperation<ACloudStorageFolder> op = new FolderListingCloudOperation(this, pParameters);

            var hashSync = false;

            switch (pParameters.Mode)
            {
                case CloudStorageMode.AddSession:
                    hashSync = true;
                    break;
            }
            
            var docs = CloudStorageServiceManager.Conductor.Execute(op, hashSync);

            w.Stop();
            LoggerUtilities.Logger.Log("GetDocuments: " + w.ElapsedMilliseconds);
            PDFUtil.Report.TimerEnd("CloudStorageAccount.GetDocuments(cloudDoc)");

			return docs;
		}

		public override ACloudStorageFolder GetAddSessionDocuments(ACloudStorageDocument pDocument, CancellationToken pToken, bool pRecurse = false)
		{
			var parameters = new GetDocumentsParameters();

			parameters.Document = pDocument;
			parameters.Token = pToken;
			parameters.Recurse = pRecurse;
			parameters.Mode = CloudStorageMode.AddSession;
			parameters.SortOrder = ApplePreferences.Keg.DocumentManagerNaturalSortOrder ? SortOrder.Natural : SortOrder.Ordinal;
			
			return GetDocuments(parameters);
		}

		/// <summary>
		/// Gets the offline documents.
		/// Gets offline documents for the specified directory
		/// </summary>
		/// <remarks>
		/// This does not call login.
		/// </remarks>
		/// <returns>
		/// The offline documents.
		/// </returns>
		/// <param name='pFolder'>
		/// A path to the file root is ""
		/// </param>
		/// <param name='pToken'>
		/// If Cancel has been called while doing length operations then don't use bad data.
		/// </param>
		/// <param name='pRecurse'>
		/// Whether subfolders should be included in the list of files returned.
		/// </param>
		public override ACloudStorageFolder GetOfflineDocuments(string pFolder, CancellationToken pToken, bool pRecurse = false)
		{
			var documents = new CloudStorageFolder();
			
			var cacheFolder = Path.Combine(DataStoreLocation, pFolder);
			if(Directory.Exists(cacheFolder))
			{
				RecurseOfflineDocuments(pFolder, pToken, documents, pRecurse);
			}
			return documents;
		}
		
		private void RecurseOfflineDocuments(string pFolder, CancellationToken pToken, ACloudStorageFolder pDocuments, bool pRecurse)
		{
            string folder = pFolder;

			if (string.IsNullOrEmpty(folder))
			{
				folder = string.Empty;
			}

            var cacheFolder = new DirectoryInfo(Path.Combine(DataStoreLocation, pFolder));
			//get all folders
			foreach(var folderInfo in cacheFolder.GetDirectories())
			{
                var localDocument = Path.Combine(pFolder, folderInfo.Name);
                var cloudDocument = new CloudDocument(this, localDocument)
                {
                    IsDirectory = true,
                    FileCount = 0,
                    ServerModificationDate = folderInfo.LastWriteTime
                };
				
				pDocuments.Contents.Add(cloudDocument);
				if (pRecurse)
				{
					RecurseOfflineDocuments(localDocument, pToken, pDocuments, pRecurse);
				}
			}
			
			//add all the files
			foreach(var fileInfo in cacheFolder.GetFiles())
			{
				//if the file is valid
                if (PlatformCommonUtilities.IsValidFile(fileInfo.Name))
				{
					//get the local instance of the document
                    var localDocument = Path.Combine(pFolder, fileInfo.Name);
                    var cloudDocument = new CloudDocument(this,localDocument)
					{
						FileSize = fileInfo.Length,
                        IsDirectory = false, 
                        ServerModificationDate = fileInfo.LastWriteTime
					};
					
					pDocuments.Contents.Add(cloudDocument);
				}
			}
		}
		
        private string GetFileInfo(string pFilename, out string pFile, out string pCacheFolder)
		{
			pFile = string.Empty;
			pCacheFolder = string.Empty;
			
			// MUST call login first
			if(!EnsureLoggedIn()) return string.Empty;
				
			try
			{
				pCacheFolder = DataStoreLocation;
			
				var index = pFilename.IndexOf("/", StringComparison.InvariantCulture); 
				
				pFile = pFilename; //we already have the filename
				if(index != -1)
					pFile = pFile.Substring(index + 1);
					
				var directory = Path.GetDirectoryName(pFile);
				if(directory != "/")
					pCacheFolder = Path.Combine(pCacheFolder, directory);
					
				if(!Directory.Exists(pCacheFolder))
				{
					Directory.CreateDirectory(pCacheFolder);
				}
				
				var localFile = Path.Combine(Name, Credentials.Username);
				if(directory != "/")
					localFile = Path.Combine(localFile, directory);
                localFile = Path.Combine(localFile, Path.GetFileName(pFilename));
				
                return localFile;
			}
			catch(Exception err)
			{
				HandleLoginException(err);
                return string.Empty;
			}
		}
		
        public override string GetLocalFilename(string pFilename)
		{
			string file, cacheFolder;
			var localFilename = GetFileInfo(pFilename, out file, out cacheFolder);
            localFilename = PlatformCommonUtilities.GetFullPathofFileInCloudData(localFilename);
            return localFilename;
		}
        
        /// <summary>
		/// Downloads the document.
		/// </summary>
		public override string DownloadDocument(ACloudStorageDocument pDocument, CancellationToken pToken)
		{
            using (FilenameMonitor pm = m_oFilenameMonitor = new FilenameMonitor())
            {
                try
                {
                    m_oFilenameMonitor.Document = pDocument;
                    pDocument.FileProgress = 0f;
                    var op = new DownloadCloudFileOperation(this, pDocument.ServerPath, m_oFilenameMonitor, pToken);
                    op.ActivityKey = pDocument.FullLocalFile;

                    CloudStorageServiceManager.Conductor.Execute(op);

                    return PlatformCommonUtilities.GetFullPathofFileInCloudData(pDocument.FullLocalFile);
                }
                finally
                {
                    pDocument.FileProgress = -1f;
                }
            }
		}
		
        public override string DownloadDocument(string pFile, CancellationToken pToken)
        {
            var frame = new StackFrame();
            Token = pToken;

            string response;
            using (FilenameMonitor pm = m_oFilenameMonitor = new FilenameMonitor())
            {
                ICloudOperation<string> op = new DownloadCloudFileOperation(this, pFile, m_oFilenameMonitor, pToken);

                response = CloudStorageServiceManager.Conductor.Execute(op);
            }
            return response;
        }

        public override void UploadDocument(string pFile, CancellationToken pToken)
		{
			var op = new UploadCloudFileOperation(this, GetParentDirectory(pFile), Path.GetFileName(pFile), pToken);
			op.ActivityKey = Path.Combine(DataStoreLocation, pFile.TrimStart(Path.DirectorySeparatorChar));

			CloudStorageServiceManager.Conductor.Execute(op);

			if (CurrentState.State == CloudStorageStateType.OK)
			{
				// We need to create a sync file
				var cloudDoc = GetDocument(Path.GetDirectoryName(pFile), Path.GetFileName(pFile), CancellationToken.None);
				cloudDoc.LoadSyncFile();
			}
			else if (CurrentState.State == CloudStorageStateType.Exception)
			{
				AApplicationBase.Core.Alerter.PresentAlertView(Resources.Error, CurrentState.Exception.Message, Resources.Okay);
			}
		}

        public override void UploadDocument(ACloudStorageDocument pDocument, CancellationToken pToken)
		{
			UploadDocument(pDocument.ServerPath, pToken);
		}
		#endregion

		#region Folder operations
		
		public override ICloudDirectory CreateFolder(string pFolder, CancellationToken pToken)
		{
			var op = new CreateFolderOperation(this, GetParentDirectory(pFolder) as ICloudDirectory, Path.GetFileName(pFolder), pToken);
			var response = CloudStorageServiceManager.Conductor.Execute(op);

			return response;
		}

		private ICloudEntry GetParentDirectory(string pPath)
		{
			var directory = Path.GetDirectoryName(pPath);
			if (String.IsNullOrEmpty(directory))
			{
				directory = "/";
			}

			var cloudDoc = CreateCloudStorageDocument(directory);
			cloudDoc.IsDirectory = true;
			cloudDoc.LoadSyncFile();

			return cloudDoc.GetCloudDocument();
		}
		
		public override void DeleteFolder(ICloudEntry pFolder, CancellationToken pToken)
		{
			var op = new DeleteFolderOperation(this, pFolder, pToken);

			CloudStorageServiceManager.Conductor.Execute(op);
		}
		#endregion

		#region File operations
		
		public override void DeleteFile(ICloudEntry pFile, CancellationToken pToken)
		{
			var op = new DeleteFileOperation(this, pFile, pToken);

			CloudStorageServiceManager.Conductor.Execute(op);
		}
		#endregion

		public override bool EnsureLoggedIn(bool pSkipLoginCheck = false)
		{
			if (!pSkipLoginCheck)
			{
				Login(Token);
			}

			if (CheckTokenStatus())
			{
				return false;
			}

			if(!AbleToConnect(pSkipLoginCheck) && CurrentState.State != CloudStorageStateType.UserCanceled)
			{
				return CheckTokenStatus();
			}

			return true;
		}

		public override bool CheckTokenStatus()
		{
			if (Token.IsCancellationRequested)
			{
				Close(Token);
				return true;
			}
			return false;
		}

		public override bool AuthenticationNeeded()
		{
			return Service.SupportsTokenAuthentication && AuthenticationToken == null;
		}
		
		public override void Login(CancellationToken pToken)
		{
			var op = new LoginOperation(this, pToken);
			CloudStorageServiceManager.Conductor.Execute(op, true);
		}

		public override void Logout()
		{
			if (Connector != null)
			{
				Close(Token);
			}
		}

		protected void HandleLoginException(Exception pException)
		{
			if (m_oFilenameMonitor != null && !string.IsNullOrEmpty(m_oFilenameMonitor.Filename))
			{
				if(File.Exists(m_oFilenameMonitor.Filename))
					File.Delete(m_oFilenameMonitor.Filename);
			}

			ProcessState(pException);
			PDFUtil.Report.Err(pException);
			Close(Token);
		}
	
		public override bool ServerHasNewerFile(ACloudStorageDocument pDocument, bool pRefreshFromServer, CancellationToken pToken)
		{
			if(pDocument.SyncFile == null)
				pDocument.LoadSyncFile();
			var entry = pDocument.GetCloudDocument();
			if (entry != null)
			{
				// The login here makes it so that if it isn't logged in it will get logged in (Login will not happen
				// if we are already logged in.
				EnsureLoggedIn();
				try
				{
					// This calls GetEntity to get the revision and then compares that to what we have stored
					// We'll load the ICloudEntry separately when we know if we need to download it.
					var syncRevision = pDocument.SyncFile.Revision;
					var entryRevision = GetServerRevision(entry, pToken);
					
					PDFUtil.Report.MsgSilent("Server revision: " + entryRevision);
					PDFUtil.Report.MsgSilent("Sync File revision: " + syncRevision);
					
					if (String.Compare(entryRevision, syncRevision, StringComparison.OrdinalIgnoreCase) != 0)
					{
						return true;
					}
				}
				catch (Exception ex)
				{
					// If we didn't receive the service info assume there is no newer copy on the server.
					PDFUtil.Report.Err(ex);
					return false;
				}
			}
			
			return false;
		}
		
		public override string GetRevisionHash(ICloudEntry pEntry, CancellationToken pToken)
		{
			if (pEntry != null)
			{
				var date = pEntry.Modified.ToUniversalTime();
				var dateString = date.Ticks.ToString();

				return GetSHA1(dateString);
			}
			return String.Empty;
		}
		
		public override string GetServerRevision(ICloudEntry pEntry, CancellationToken pToken)
		{
			try
			{
				var revision = string.Empty;
				if (pEntry != null)
				{
					var failed = false;
					var errorCode = (int)HttpStatusCode.OK;
					var errorMessage = string.Empty;

					Connector.GetEntity(pEntry as ICloudFile, cloudFile =>
		            {
						revision = GetRevisionHash(cloudFile, pToken);
					},
						
					(code, error) =>
					{
						failed = true;
						errorCode = code;
						errorMessage = error;
					}, pToken);

					if (failed)
					{
						CloudUtilities.ThrowConnectorException(errorCode, errorMessage);
					}

                    return revision;
				}
			}
			catch(Exception err)
			{
                PDFUtil.Report.Err(err);
                throw;
			}
			
			return String.Empty;
		}

		#region Document methods	

        public override ACloudStorageDocument GetDocument(string pCloudDirectoryName, string pCloudFileName, string pLocalPath, CancellationToken pToken)
		{
			ACloudStorageDocument document = null;
			var cloudPath = Path.Combine(pCloudDirectoryName, pCloudFileName);

            GetFile(cloudPath, cloudFile =>
		    {
				document = CreateCloudStorageDocument(cloudFile);
			}, CloudUtilities.ThrowConnectorException, pToken);
					
			return document;
		}

		public override ACloudStorageDocument GetDocument(string pPath, string pName, CancellationToken pToken)
		{
			var op = new GetFileOperation(this, pToken, pPath, pName);

			var document = CloudStorageServiceManager.Conductor.Execute(op);

			return document;
		}

		public override ACloudStorageDocument GetDocument(string pFullName, string pName, long pFileSize, string pLocalFile, DateTime pLocalDate, DateTime pServerDate, string pRevision, ACloudStorageAccount pService, CancellationToken pToken)
		{
			var document = pService.CreateCloudStorageDocument(pFullName);
			document.IsDirectory = false;
			document.FileCount = 0;
			document.FileSize = pFileSize;
			document.ServerModificationDate = pServerDate;
			document.LocalModificationDate = pLocalDate;
			document.Revision = pRevision;

			return document;
		}
		#endregion
	}
}
