/*
 * Provides the shared base for storage accounts that mirror a remote file store into a local data
 * store directory, plus a placeholder account that does nothing. A static factory picks the
 * concrete account from a service name. Callers then log in, list documents through GetDocuments,
 * and decide per document whether to download or upload through ShouldDownloadFromServer,
 * ServerHasNewerFile and DetermineFileState. Remote calls go through the CloudClient that each
 * subclass returns from GetCloudConnector. Errors are folded into one mutable CloudStorageState
 * object that is pushed to the state manager, and account settings round-trip through a Service
 * XML element.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

using TelbeNix;
using TelbeNix.OAuth;
using Mirilix.PDF;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.KernelDef;
using Mirilix.PDF.Sync;
using Mirilix.PDF.Util;
using SelleTro.Framework;
using SelleTro.IO;
using SelleTro.Redline;
using Foundation;
using PlatformCommon;
using TelbeNix.Utilities;
using TelbeNix.WebDAV;
using Mirilix.Apple.PDF;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// Subclasses supply paths, listing, transfer, login and hashing. This base keeps the
    /// credentials, the cached hash, the connection state and a weak link to the owning service.
    /// Many virtual members return neutral defaults (null, false or empty), so a subclass overrides
    /// only what its store supports.
    /// </summary>
    public abstract class ACloudStorageAccount
    {
        #region Constants - Public

        /// <summary>
        /// The node and service names below are the XML element names written by SaveUserSettings
        /// and its helpers and read back by LoadUserSettings, so renaming one stops previously
        /// saved settings from loading.
        /// </summary>
        public const string KEY_DOCUMENT_STORAGE_ACCOUNTS = "DocumentStorageAccounts";
        public const string KEY_SERVICE = "Service";
        public const string NODE_SERVICE_NAME = "Name";
        public const string NODE_USERNAME = "Username";
        public const string NODE_PASSWORD = "Password";
        public const string NODE_URL = "Url";
        public const string NODE_DOWNLOAD_ONLY = "DownloadOnly";
        public const string NODE_AUTHENTICATION_TOKEN = "AuthenticationToken";
        public const string NODE_ACCOUNT_NAME = "AccountName";
        public const string NODE_DOMAIN = "Domain";
        public const string SyncFileDirectory = "SyncData";

        #endregion

        #region Private Members

        private string m_sAccountName;
        private string m_sDomain;
        /// <summary>
        /// Cached result of CreateAccountHash. SetCredentials refreshes it, and the Hash getter
        /// fills it lazily when it is empty.
        /// </summary>
        protected string m_sHash;
        /// <summary>
        /// One state object is created per account and mutated in place by ProcessState, so every
        /// holder of CurrentState sees the latest status.
        /// </summary>
        private CloudStorageState m_oState;
        /// <summary>
        /// Only the descriptor constructor sets this, so accounts built any other way report a null
        /// Descriptor.
        /// </summary>
        private ACloudStorageAccountDescriptor m_oDescriptor;
        /// <summary>
        /// Held weakly so the account does not keep its service alive. UpdateService refills it
        /// from the service registry by Name.
        /// </summary>
        private WeakReference<ACloudStorageService> m_oService;
        /// <summary>
        /// Filled on the first read of Icon. It stays null when Name matches no known service, so
        /// each later read repeats the lookup.
        /// </summary>
        protected IBBImage m_oIcon;
        protected IBBImage m_oPinnedFolderIcon;

        #endregion

        #region Public Properties

        /// <summary>
        /// Held weakly, so the account does not keep the referenced document alive.
        /// </summary>
        public WeakReference<ACloudStorageDocument> CurrentDocument {get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a descriptor from the credential arguments, then picks the account type by an
        /// exact, case-sensitive match on pServiceName. The "Documents" case ignores the
        /// descriptor. Any unlisted name, including null, returns null, so callers must check the
        /// result.
        /// </summary>
        public static ACloudStorageAccount FromName(string pServiceName, string pUsername, string pPassword, string pUrl, string pAuthToken = "", string pAccountName = "")
        {
            ACloudStorageAccountDescriptor oDescriptor = ACloudStorageAccountDescriptor.Create(pUsername, pPassword, pUrl, pAuthToken, pAccountName);
                
            switch (pServiceName)
            {
                case "Documents":
                    return new DocumentsFolderAccount();
                case "Dropbox":
                    return new DropboxAccount(oDescriptor);
                case "Box":
                    return new BoxAccount(oDescriptor);
                case "WebDAV":
                    return new WebDAVAccount(oDescriptor);
            }

            return null;
        }

        /// <summary>
        /// The default does nothing and returns null. Subclasses that can fetch a single entity
        /// override this and the GetEntity overloads below.
        /// </summary>
        public virtual ACloudStorageEntity DownloadEntity(ACloudStorageDocument pCloudDoc, string pFileName, string pTargetPath, CancellationToken pToken)
        {
            return null;
        }

        public virtual ACloudStorageEntity GetEntity(string pCloudDirectoryName, string pCloudFileName, string pLocalPath, CancellationToken pToken)
        {
            return null;
        }

        /// <summary>
        /// Forwards straight to the connector. Results arrive through pComplete or pFailed, not as
        /// a return value.
        /// </summary>
        public virtual void GetEntity(string pFile,
                                     Action<ICloudEntry> pComplete,
                                     Action<int, string> pFailed,
                                     CancellationToken pToken)
        {
            Connector.GetEntity(pFile, pComplete, pFailed, pToken);
        }

        public virtual void AfterUpload()
        {
        }

        /// <summary>
        /// Turns a full local path into the server-relative path by removing the part that overlaps
        /// DataStoreLocation. GetPathBreakdown splits this result.
        /// </summary>
        public string GetServerPath(string pFullLocalPath)
        {
            return FileSystemUtilities.StripOverlappingPath(DataStoreLocation, pFullLocalPath);
        }

        public IPathBreakdown GetPathBreakdown(string pFullPath)
        {
            return new PathBreakdown(GetServerPath(pFullPath));
        }

        public virtual string GetRevisionHash(ICloudEntry pEntry, CancellationToken pToken)
        {
            return String.Empty;
        }

        public virtual void HandleOAuthRedirect(NSUrlRequest urlRequest)

        { }

        public virtual ACloudStorageDocument GetDocument(string pPath, string pName, CancellationToken pToken)
        {
            return null;
        }

        /// <summary>
        /// Builds a document for a file or folder already on disk. The server path is taken
        /// relative to DataStoreLocation, and the size is zero for directories. Both modification
        /// dates come from the local last-write time, so a fresh document starts with equal local
        /// and server dates.
        /// </summary>
        public virtual ACloudStorageDocument GetDocument(FileSystemInfo pInfo)
        {
            IPathBreakdown oPathBreakdown = IOUtilities.GetRelativePath(DataStoreLocation, pInfo.FullName);
            ACloudStorageDocument oDoc = CreateCloudStorageDocument(oPathBreakdown.FullName);

            oDoc.FileSize = (pInfo is FileInfo) ? (pInfo as FileInfo).Length : 0L;
            oDoc.IsDirectory = pInfo is DirectoryInfo;
            oDoc.IsLocal = pInfo.Exists;
            oDoc.LocalModificationDate = pInfo.LastWriteTimeUtc;
            oDoc.ServerModificationDate = pInfo.LastWriteTimeUtc;

            // Copies the revision recorded by the last sync when the created document already has
            // a sync file, so later revision comparisons have a baseline.
            if(oDoc.SyncFile != null)
            {
                oDoc.Revision = oDoc.SyncFile.Revision;
            }

            return oDoc;
        }

        /// <summary>
        /// Walks up from the parent of pPath and gives each ancestor folder a sync file if it lacks
        /// one. For "/a/b/c.pdf" it visits "/a/b", then "/a", and stops at "/". A relative path
        /// such as "a/b/c.pdf" stops when the parent becomes empty.
        /// </summary>
        public void CreateParentSyncFiles(string pPath)
        {
            string sParentDirectoryName = Path.GetDirectoryName(pPath);

            while (sParentDirectoryName != "/" && sParentDirectoryName != String.Empty)
            {
                ACloudStorageDocument oDoc = CreateCloudStorageDocument(sParentDirectoryName);
                // Loads first, so an existing sync file is kept instead of being replaced.
                oDoc.LoadSyncFile();
                if(oDoc.SyncFile == null)
                    oDoc.CreateSyncFile(null);
                sParentDirectoryName = Path.GetDirectoryName(sParentDirectoryName);
            }
        }

        /// <summary>
        /// Storing credentials always recomputes the cached hash through CreateAccountHash. The
        /// base constructors call this too, so a subclass's CreateAccountHash runs before that
        /// subclass's own constructor body and cannot rely on fields set there.
        /// </summary>
        public virtual void SetCredentials(CloudStorageServiceCredentials pCreds)
        {
            Credentials = pCreds;
            m_sHash = CreateAccountHash();
        }

        /// <summary>
        /// Defers to ServerHasNewerFile, which returns false in this base, so without overrides
        /// nothing is reported as needing a download.
        /// </summary>
        public virtual bool NeedsToDownloadFile(ACloudStorageDocument pDocument, bool pRefreshFromServer, CancellationToken pToken)
        {
            return ServerHasNewerFile(pDocument, pRefreshFromServer, pToken);
        }

        public virtual bool CheckTokenStatus()
        {
            return false;
        }

        public virtual bool EnsureLoggedIn(bool pSkipLoginCheck = false)
        {
            return true;
        }

        public virtual void Authenticate(CancellationToken pToken)
        {
        }

        public virtual bool AuthenticationNeeded()
        {
            return false;
        }

        public virtual void Close(CancellationToken pToken)
        {
        }

        public virtual void AddAccount(string pUsername, string pPassword)
        {
        }

        public virtual void RemoveAccount(string pUsername)
        {
        }

        /// <summary>
        /// True only for the single separator string, for example "/" where that is the separator.
        /// An empty path or "/docs" is not root.
        /// </summary>
        public virtual bool IsRoot(string pPath)
        {
            return pPath == Path.DirectorySeparatorChar.ToString();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Computed lazily: an empty cache triggers CreateAccountHash on read. A subclass that
        /// returns an empty hash, as EmptyCloudStorageAccount does, has it recomputed on every
        /// read.
        /// </summary>
        public virtual string Hash
        {
            get
            {
                if (String.IsNullOrEmpty(m_sHash))
                {
                    m_sHash = CreateAccountHash();
                }
                return m_sHash;
            }
            private set { m_sHash = value; }
        }

        public virtual bool DownloadOnly { get; set; }

        /// <summary>
        /// Derived from CheckReachability on every read; nothing is cached.
        /// </summary>
        public virtual bool IsOffline
        {
            get { return !CheckReachability(); }
        }

        public virtual async Task GoOnline()
        {
        }

        public virtual CloudStorageServiceCredentials Credentials { get; protected set; }

        /// <summary>
        /// RevokeAuthenticationToken clears this and GetAccessToken sets it.
        /// </summary>
        public virtual OAuthToken AuthenticationToken { get; set; }

        public virtual void RevokeAuthenticationToken()
        {
            AuthenticationToken = null;
        }

        #endregion

        #region Events

        public delegate void ConnectionErrorHandler(ACloudStorageAccount pDocInterface);

        public delegate void UpdateUIHandler();

        #endregion

        #region Events

        public event UpdateUIHandler UpdateUI;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Calls GetCloudConnector on each access, so every wrapper below uses whatever connector
        /// the subclass returns at that moment.
        /// </summary>
        protected CloudClient Connector { get { return GetCloudConnector(); } }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The methods in this group are thin pass-throughs to the connector. Success and failure
        /// are reported only through the callbacks, and the failure callback receives a number and
        /// a message.
        /// </summary>
        public void GetRootDirectory(Action<ICloudDirectory> pComplete,
                                     Action<int, string> pFailed,
                                     CancellationToken pToken)
        {
            Connector.GetRootDirectory(pComplete, pFailed, pToken);
        }

        public void GetDirectory(ICloudDirectory pDirectory,
                                 Action<ICloudDirectory> pComplete,
                                 Action<int, string> pFailed,
                                 CancellationToken pToken)
        {
            Connector.GetDirectory(pDirectory, pComplete, pFailed, pToken);
        }

        public virtual void GetFile(string pFile,
                                    Action<ICloudFile> pComplete,
                                    Action<int, string> pFailed,
                                    CancellationToken pToken)
        {
            Connector.GetFile(pFile, pComplete, pFailed, pToken);
        }

        public void DownloadFile(ICloudFile pFile,
                                 string pSaveLocation,
                                 Action<DownloadEventArgs> pDownloadCallback,
                                 Action pComplete,
                                 Action<int, string> pError,
                                 CancellationToken pToken)
        {
            Connector.DownloadFile(pFile, pSaveLocation, pDownloadCallback, pComplete, pError, pToken);
        }

        public void UploadFile(ICloudEntry pParentDirectory,
                               string pFileName,
                               string pLocalFile,
                               Action<UploadEventArgs> pUploadCallback,
                               Action<string> pComplete,
                               Action<int, string> pError,
                               CancellationToken pToken)
        {
            Connector.UploadFile(pParentDirectory, pFileName, pLocalFile, pUploadCallback, pComplete, pError, pToken);
        }

        public void CreateFolder(ICloudDirectory pParentDirectory,
                                 string pFolderName,
                                 Action<ICloudDirectory> pComplete,
                                 Action<int, string> pError,
                                 CancellationToken pToken)
        {
            Connector.CreateFolder(pParentDirectory, pFolderName, pComplete, pError, pToken);
        }

        public void DeleteFolder(ICloudEntry pFolder,
                                 Action<ConnectionResponse> pComplete,
                                 Action<int, string> pError,
                                 CancellationToken pToken)
        {
            Connector.DeleteFolder(pFolder, pComplete, pError, pToken);
        }

        public void DeleteFile(ICloudEntry pFile,
                               Action<ConnectionResponse> pComplete,
                               Action<int, string> pError,
                               CancellationToken pToken)
        {
            Connector.DeleteFile(pFile, pComplete, pError, pToken);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Read through the current credentials, so SetCredentials or LoadUserSettings changes it.
        /// </summary>
        public virtual string Url
        {
            get { return Credentials.Url; }
        }

        public virtual string Prefix
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Falls back to Name when no account name was set or an empty one was loaded.
        /// </summary>
        public virtual string AccountName
        {
            get { return String.IsNullOrEmpty(m_sAccountName) ? Name : m_sAccountName; }
            set { m_sAccountName = value; }
        }

        /// <summary>
        /// Turns null into an empty string, so readers and SaveDomainElement always get a string.
        /// </summary>
        public virtual string Domain
        {
            get { return String.IsNullOrEmpty(m_sDomain) ? String.Empty : m_sDomain; }
            set { m_sDomain = value; }
        }

        public virtual string SyncFileLocation
        {
            get { return String.Empty; }
        }

        public virtual bool HasPrefix
        {
            get { return false; }
        }

        public ACloudStorageAccountDescriptor Descriptor
        {
            get { return m_oDescriptor; }
        }

        public CloudStorageState CurrentState
        {
            get { return m_oState; }
        }

        public virtual bool ShouldDisplayActivityIndicator
        {
            get
            {
                return false;
            }
        }

        public virtual string ParseRequestResponse(string pResponse)
        {
            return pResponse;
        }

        public virtual bool ShouldDownloadTiles
        {
            get { return false; }
        }

        /// <summary>
        /// Turns the raw authorization response into a token through the owning service's
        /// authenticator, so Service must be set first (see UpdateService).
        /// </summary>
        public void GetAccessToken(string pAuthToken)
        {
            AuthenticationToken = Service.Authenticator.ParseAuthorizationResponse(pAuthToken);
        }

        public virtual bool ShouldAuthenticate()
        {
            return true;
        }

        /// <summary>
        /// Only the OK and UserCanceled states count as connectable, so a cancelled login is not
        /// treated as a failure. Once ProcessState sets Exception, this returns false until the
        /// state changes again.
        /// </summary>
        public virtual bool AbleToConnect(bool pSkipLoginCheck)
        {
            if (CurrentState.State != CloudStorageStateType.OK && CurrentState.State != CloudStorageStateType.UserCanceled)
            {
                return false;
            }

            return true;
        }

        public virtual CloudStorageState GetState()
        {
            return CurrentState;
        }

        /// <summary>
        /// Pushes the shared state object to the state manager. ProcessState calls this after every
        /// change.
        /// </summary>
        public virtual void UpdateState()
        {
            CloudStorageState oState = GetState();

            Redline.Core.DocumentInterfaceManager.StateManager.UpdateState(oState);
        }

        /// <summary>
        /// The order of checks decides the answer. A missing local copy always downloads, before
        /// any server check. A document whose sync file marks it Deleted or NotUploadedToServer
        /// never downloads. A document checked out by this user is kept unless the account
        /// downloads tiles. Only then are revisions compared, passing false for refresh;
        /// pRefreshFromServer reaches only the checkout query.
        /// </summary>
        public virtual bool ShouldDownloadFromServer(ACloudStorageDocument pDocument, bool pRefreshFromServer, CancellationToken pToken)
        {
            if (!File.Exists(pDocument.FullLocalFile))
            {
                return true;
            }
            if (!DoesExistOnServer(pDocument))
            {
                return false;
            }

            bool bCheckedOutByMe = pDocument.GetServerCheckoutState(pRefreshFromServer, pToken).State == ACheckoutState.CheckoutStateEnu.CheckedOutByMe;

            if (bCheckedOutByMe && !ShouldDownloadTiles)
            {
                return false;
            }

            return ServerHasNewerFile(pDocument, false, pToken);
        }

        /// <summary>
        /// With no sync file there is no local record of deletion or a pending upload, so the
        /// document is assumed to be on the server.
        /// </summary>
        static private bool DoesExistOnServer(ACloudStorageDocument pDocument)
        {
            if (pDocument.SyncFile == null)
            {
               return true; 
            }
            return (!(pDocument.SyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.Deleted || pDocument.SyncFile.CheckoutState == ACheckoutState.CheckoutStateEnu.NotUploadedToServer));
        }

        /// <summary>
        /// The base answer is false; subclasses that track revisions override it.
        /// </summary>
        public virtual bool ServerHasNewerFile(ACloudStorageDocument pDocument, bool pRefreshFromServer, CancellationToken pToken)
        {
            return false;
        }

        public virtual bool IsLoggedIn
        {
            get { return true; }
        }

        public virtual bool SupportsAsync
        {
            get { return false; }
        }

        /// <summary>
        /// Raises the shared connection-error event, passing this account.
        /// </summary>
        public virtual void ShowConnectionAlert()
        {
            Mirilix.CommonEvents.OnConnectionError(this);
        }

        public virtual ACloudStorageDocument GetDocument(string pCloudDirectoryName, string pCloudFileName, string pLocalPath, CancellationToken pToken)
        {
            return null;
        }

        #endregion

        #region Public Abstract Properties

        public abstract string AccountCaption { get; }

        /// <summary>
        /// Root of the local mirror. GetServerPath, GetDocument and FileNameAvailable all build or
        /// strip paths against it.
        /// </summary>
        public abstract string DataStoreLocation { get; }

        /// <summary>
        /// Key for the icon lookup and the service registry lookup in UpdateService, and the
        /// fallback for AccountName.
        /// </summary>
        public abstract string Name { get; }

        #endregion

        #region Public Abstract Methods

        public abstract ACloudStorageFolder GetDocuments(GetDocumentsParameters pParameters);

        public abstract ACloudStorageFolder GetOfflineDocuments(string pFolder, CancellationToken pToken, bool pRecurse = false);


        public abstract ACloudStorageFolder GetAddSessionDocuments(ACloudStorageDocument pDocument, CancellationToken pToken, bool pRecurse = false);


        public abstract ACloudStorageEntity CreateCloudStorageEntity(ICloudEntry pEntry);

        public abstract ACloudStorageEntity CreateCloudStorageEntity(string pServerPath);

        public abstract ACloudStorageDocument CreateCloudStorageDocument(ICloudEntry pEntry);

        public abstract ACloudStorageDocument CreateCloudStorageDocument(string pServerPath);

        public abstract string DownloadDocument(ACloudStorageDocument pDocument, CancellationToken pToken);

        public abstract string DownloadDocument(string pFile, CancellationToken pToken);

        public abstract void UploadDocument(ACloudStorageDocument pDocument, CancellationToken pToken);

        public abstract void UploadDocument(string pFile, CancellationToken pToken);

        public abstract ICloudDirectory CreateFolder(string pFolder, CancellationToken pToken);

        public abstract void DeleteFolder(ICloudEntry pFolder, CancellationToken pToken);

        public abstract void DeleteFile(ICloudEntry pFile, CancellationToken pToken);

        public abstract string GetLocalFilename(string pFilename);

        public abstract void Login(CancellationToken pToken);

        public abstract void Logout();

        /// <summary>
        /// Called from SetCredentials, including during base construction, and lazily by the Hash
        /// getter.
        /// </summary>
        public abstract string CreateAccountHash();

        /// <summary>
        /// IsOffline and CheckConnection both rely on this.
        /// </summary>
        public abstract bool CheckReachability();

        public bool CancelOperation { get; set; }

        /// <summary>
        /// Reads the weakly held service. Setting it replaces the weak reference with a new one
        /// around the given value.
        /// </summary>
        public ACloudStorageService Service
        {
            get
            {
                return m_oService.GetTarget();
            }
            set
            {
                m_oService = new WeakReference<ACloudStorageService>(value);
            }
        }

        public abstract bool AbleToLogin();

        public abstract string GetServerRevision(ICloudEntry pEntry, CancellationToken pToken);

        public abstract ACloudStorageDocument GetDocument(string pFullName,
                                                          string pName,
                                                          long pFileSize,
                                                          string pLocalFile,
                                                          DateTime pLocalDate,
                                                          DateTime pServerDate,
                                                          string pRevision,
                                                          ACloudStorageAccount pService,
                                                          CancellationToken pToken);

        /// <summary>
        /// The Connector property calls this on every use.
        /// </summary>
        public abstract CloudClient GetCloudConnector();

        #endregion

        #region Protected Methods

        /// <summary>
        /// Writes the subclass's elements between the Service start and end tags that
        /// SaveUserSettings emits.
        /// </summary>
        protected abstract void SaveBody(XmlTextWriter pXmlTextWriter);

        #endregion

        #region Constructor

        /// <summary>
        /// Chains to the credentials constructor with empty credentials, so SetCredentials runs and
        /// the state object exists before CancelOperation is cleared.
        /// </summary>
        protected ACloudStorageAccount() : this(new CloudStorageServiceCredentials())
        {
            CancelOperation = false;
        }

        protected ACloudStorageAccount(CloudStorageServiceCredentials pCreds)
        {
            SetCredentials(pCreds);
            m_oState = new CloudStorageState();
        }

        /// <summary>
        /// The only constructor that keeps a descriptor. The account name comes from the
        /// descriptor; Domain stays empty until it is set.
        /// </summary>
        protected ACloudStorageAccount(ACloudStorageAccountDescriptor pDescriptor)
        {
            SetCredentials(pDescriptor.Credentials);
            m_oState = new CloudStorageState();
            m_oDescriptor = pDescriptor;
            m_sAccountName = pDescriptor.AccountName;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Maps an exception onto the shared state. An OperationCanceledException, including
        /// derived types such as TaskCanceledException, becomes UserCanceled with a fixed message.
        /// Everything else, AggregateException included, becomes Exception with the exception's own
        /// message. An AggregateException that wraps a cancellation is therefore recorded as
        /// Exception, not UserCanceled.
        /// </summary>
        public void ProcessState(Exception pException)
        {
            if (pException is OperationCanceledException)
            {  
                CurrentState.Message = "Login Cancelled by user";
                CurrentState.State = CloudStorageStateType.UserCanceled;

             }
            else if (pException is AggregateException)
            {
                CurrentState.Message = pException.Message;
                CurrentState.State = CloudStorageStateType.Exception;
            }
            else
            {
                CurrentState.Message = pException.Message;
                CurrentState.State = CloudStorageStateType.Exception;
            }
            // Logs the type, the full exception text and the resulting state silently, then
            // publishes the state.
            if (pException != null && CurrentState != null)
            {
                PDFUtil.Report.MsgSilent("Cloud Storage Exception: ");
                PDFUtil.Report.MsgSilent("Type:  " + pException.GetType());
                PDFUtil.Report.MsgSilent(pException.ToString());
                PDFUtil.Report.MsgSilent(CurrentState.Message);
                PDFUtil.Report.MsgSilent(CurrentState.State.ToString());
                PDFUtil.Report.MsgSilent(" ---------- ");
            }

            UpdateState();
        }

        /// <summary>
        /// Loaded on first read and cached; LoadIcon does the lookup.
        /// </summary>
        public IBBImage Icon
        {
            get
            {
                if (m_oIcon == null)
                {
                    LoadIcon();
                }

                return m_oIcon;
            }
        }
        /// <summary>
        /// Loaded lazily the same way as Icon, through LoadPinnedFolderIcon.
        /// </summary>
        public IBBImage PinnedFolderIcon
        {
            get
            {
                if (m_oPinnedFolderIcon == null)
                    LoadPinnedFolderIcon();
                return m_oPinnedFolderIcon;
            }
        }

        /// <summary>
        /// Raises UpdateUI only when there are subscribers, so calling it with none does nothing.
        /// </summary>
        public void OnUpdateUI()
        {
            if (UpdateUI != null)
            {
                UpdateUI();
            }
        }

        /// <summary>
        /// Same result as CheckReachability, but logs a silent note when the store is unreachable.
        /// </summary>
        public bool CheckConnection()
        {
            if (!CheckReachability())
            {
                PDFUtil.Report.MsgSilent("ACloudStorageAccount.CheckConnection()");
                return false;
            }
            
            return true;
        }


        /// <summary>
        /// Looks up the icon by Name in the supported-services map first. Only when that fails does
        /// it try a case-insensitive match against the documents-folder name, which loads the icon
        /// from a file. Any other name leaves the icon null.
        /// </summary>
        private void LoadIcon()
        {
            CloudStorageServiceInfo oServiceInfo;

            if (SupportedCloudStorageServices.SupportedServicesMapping.TryGetValue(Name, out oServiceInfo))
            {
                m_oIcon = oServiceInfo.Icon;
            }
            else if (string.Compare(Name, DocumentsFolderAccount.Documents,true) == 0)
            {
                m_oIcon = PlatformAdapter.GraphicsAdapter.FromFile(LocalFileFolderAccount.IconFile);
            }
        }

        private void LoadPinnedFolderIcon()
        {
            CloudStorageServiceInfo oServiceInfo;

            if (SupportedCloudStorageServices.SupportedServicesMapping.TryGetValue(Name, out oServiceInfo))
            {

                m_oPinnedFolderIcon = oServiceInfo.PinnedFolderIcon;
            }
            else if (string.Compare(Name, DocumentsFolderAccount.Documents, true) == 0)
            {
                m_oPinnedFolderIcon = PlatformAdapter.GraphicsAdapter.FromFile(LocalFileFolderAccount.IconPinnedFolder);
            }

        }

        public static string GetMessage(CloudConnectorException pException)
        {
            return pException.Message;
        }

        /// <summary>
        /// Hashes the bytes of pRevision with SHA-1 and returns the digest as 40 uppercase hex
        /// characters. BitConverter gives dash-separated pairs such as "3F-A0-…", and the dashes
        /// are removed.
        /// </summary>
        public static string GetSHA1(string pRevision)
        {
            byte[] bytes = PDFUtil.StrToByte(pRevision);
            SHA1 sha = new SHA1CryptoServiceProvider();
            byte[] hashed = sha.ComputeHash(bytes);
            string result = BitConverter.ToString(hashed);
            return result.Replace("-", "");
        }

        /// <summary>
        /// Finds a name not yet used in the document's folder by listing that folder in local mode
        /// and adding a counter before the extension. For "Plan.pdf" with Plan.pdf and Plan1.pdf
        /// taken, it tries Plan1.pdf, then returns Plan2.pdf. Each attempt is built from the
        /// original name, so counters replace each other instead of accumulating.
        /// </summary>
        public string GetAvailableFilename(ACloudStorageDocument pDocument, CancellationToken pToken)
        {
            GetDocumentsParameters oParameters = new GetDocumentsParameters();
            // The listing target is the document's own folder, marked as a directory so
            // GetDocuments lists its contents.
            ACloudStorageDocument oDoc = CreateCloudStorageDocument(pDocument.Path);
            oDoc.IsDirectory = true;

            oParameters.Document = oDoc;
            oParameters.Folder = pDocument.Path;
            oParameters.Token = pToken;
            oParameters.Mode = CloudStorageMode.Local; //Have to check local or the filename may not be unique
            oParameters.SortOrder = SortOrder.None;

            ACloudStorageFolder oContents = GetDocuments(oParameters);

            int nAdditionalCopies = 1;
            string sNewFilename = pDocument.Name;
            // The first check uses the unchanged name, so an unused name is returned as it is.
            while (!FileNameAvailable(oContents, sNewFilename))
            {
                // A name without an extension gets an empty one, so "Notes" becomes "Notes1".
                string sExtension = Path.GetExtension(pDocument.Name);
                sNewFilename = Path.GetFileNameWithoutExtension(pDocument.Name) + nAdditionalCopies + sExtension;
                nAdditionalCopies++;
            }

            return sNewFilename;
        }

        /*
         * --     Purpose      :   Update the weak reference to the cloud storage service
         *                         after the service has been created.
         */
        public void UpdateService()
        {
            ACloudStorageService oService;

            // When no service is registered under Name, the existing reference is left unchanged.
            if (Redline.Core.DocumentInterfaceManager.DocumentServices.TryGetValue(Name, out oService))
            {
                Service = oService;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// A name counts as taken if a file with it exists on disk under the data store and folder
        /// path, or if any listed entry has that exact name. The listing comparison is
        /// case-sensitive, so "plan.pdf" does not block "Plan.pdf" there, although the disk check
        /// can on a case-insensitive file system.
        /// </summary>
        private static bool FileNameAvailable(ACloudStorageFolder pFolder, string pFilename)
        {
            // Strips the leading slash from the folder path because Path.Combine treats a rooted
            // later part as a new root and would drop the data store prefix.
            string sCheckLocal = Path.Combine(pFolder.Folder.Account.DataStoreLocation, PlatformCommonUtilities.StripLeadingForwardSlash(pFolder.Folder.Path), pFilename);
            if (File.Exists(sCheckLocal))
            {
                return false;
            }

            foreach (ACloudStorageDocument oDoc in pFolder.Contents)
            {
                if (String.Compare(oDoc.Name, pFilename) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The order is fixed: Service start tag, subclass body, then the closing tag, so the
        /// body's elements land inside Service.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            SaveStartElement(pXmlTextWriter);
            SaveBody(pXmlTextWriter);
            SaveEndElement(pXmlTextWriter);
        }

        private static void SaveStartElement(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteStartElement(KEY_SERVICE);
        }

        private static void SaveEndElement(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteEndElement();
        }

        protected void SaveServiceNameElement(XmlTextWriter pXmlTextWriter)
        {
            // Reads Service.Name, so the service must be linked when saving.
            pXmlTextWriter.WriteElementString(NODE_SERVICE_NAME, Service.Name);
        }

        protected void SaveUsernameElement(XmlTextWriter pXmlTextWriter, string pUsername)
        {
            pXmlTextWriter.WriteElementString(NODE_USERNAME, pUsername);
        }

        protected void SaveDownloadOnlyElement(XmlTextWriter pXmlTextWriter)
        {
            // bool.ToString writes "True" or "False", which LoadDownloadOnly reads back with
            // Convert.ToBoolean.
            pXmlTextWriter.WriteElementString(NODE_DOWNLOAD_ONLY, DownloadOnly.ToString());
        }

        /// <summary>
        /// Writes pPassword exactly as passed; LoadPassword runs the stored text through
        /// DecodePassword when reading it back.
        /// </summary>
        protected void SavePasswordElement(XmlTextWriter pXmlTextWriter, string pPassword)
        {
            pXmlTextWriter.WriteElementString(NODE_PASSWORD, pPassword);
        }

        protected void SaveUrlElement(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(NODE_URL, Url);
        }

        protected void SaveAccountNameElement(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(NODE_ACCOUNT_NAME, AccountName);
        }

        protected void SaveDomainElement(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(NODE_DOMAIN, Domain);
        }

        /// <summary>
        /// Rebuilds the credentials from the username, password and URL, with an empty fourth
        /// value; this also recomputes the hash. The Username, Password, Url and DownloadOnly
        /// elements must be present, because reading .Value on a missing element throws a
        /// NullReferenceException. AccountName and Domain are optional and default to empty, so
        /// AccountName falls back to Name.
        /// </summary>
        public virtual void LoadUserSettings(XElement pXmlNode)
        {
            SetCredentials(new CloudStorageServiceCredentials(LoadUsername(pXmlNode), LoadPassword(pXmlNode), LoadUrl(pXmlNode), String.Empty));
            DownloadOnly = LoadDownloadOnly(pXmlNode);
            AccountName = LoadAccountName(pXmlNode);
            Domain = LoadDomain(pXmlNode);
        }

        protected  string LoadUsername(XElement pXmlNode)
        {
            return pXmlNode.Element(NODE_USERNAME).Value;
        }

        protected  string LoadPassword(XElement pXmlNode)
        {
            string encodedPassword = pXmlNode.Element(NODE_PASSWORD).Value;
            return Mirilix.PDF.APreferences.Keg.DecodePassword(encodedPassword);
        }

        protected  string LoadUrl(XElement pXmlNode)
        {
            return pXmlNode.Element(NODE_URL).Value;
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any letter case; any other text throws a
        /// FormatException.
        /// </summary>
        protected bool LoadDownloadOnly(XElement pXmlNode)
        {
            XElement oNode = pXmlNode.Element(NODE_DOWNLOAD_ONLY);
            return Convert.ToBoolean(oNode.Value);
        }

        /// <summary>
        /// A missing element loads as empty, the same as in LoadDomain.
        /// </summary>
        protected string LoadAccountName(XElement pXmlNode)
        {
            XElement oNode = pXmlNode.Element(NODE_ACCOUNT_NAME);
            return oNode == null ? String.Empty : oNode.Value;
        }

        protected string LoadDomain(XElement pXmlNode)
        {
            XElement oNode = pXmlNode.Element(NODE_DOMAIN);
            return oNode == null ? string.Empty : oNode.Value;
        }

        /// <summary>
        /// modifiedLocal is true when the local time is later than the server time and the
        /// connection is not download-only. serverHasNewerVersion is true on any case-insensitive
        /// revision mismatch, not on ordering. For example, "ab12" against "AB12" counts as the
        /// same, while "ab12" against "ab13" counts as newer whichever revision is later.
        /// </summary>
        public virtual void DetermineFileState(DateTime localUTC, DateTime serverUTC, ISyncConnection pSyncConnection, ISyncFile pSyncFile, ACloudStorageDocument pDocument, CancellationToken pToken, out bool modifiedLocal, out bool serverHasNewerVersion)
        {

            modifiedLocal = localUTC > serverUTC && pSyncConnection.DownloadOnly == false;
            serverHasNewerVersion = String.Compare(pDocument.Revision, pSyncFile.Revision, true) != 0;
        }



        /// <summary>
        /// The base leaves the document's size untouched.
        /// </summary>
        public virtual void DetermineFileSize(ACloudStorageDocument pDocument)
        {
            return;
        }

        #endregion
    }

    /// <summary>
    /// Placeholder account. Content and transfer operations throw NotSupportedException, folder
    /// creation returns null, and deleting or logging in does nothing. It reports itself reachable,
    /// so IsOffline is false, yet it is never able to log in.
    /// </summary>
    public class EmptyCloudStorageAccount : ACloudStorageAccount
    {
        /// <summary>
        /// Uses the base default constructor, so it starts with empty credentials and no
        /// descriptor.
        /// </summary>
        public EmptyCloudStorageAccount()
        {
        }

        public override string AccountCaption { get { return String.Empty; } }

        public override string Name { get { return String.Empty; } }

        public override ACloudStorageEntity CreateCloudStorageEntity(ICloudEntry pEntry)
        {
            throw new NotSupportedException();
        }

        public override ACloudStorageEntity CreateCloudStorageEntity(string pServerPath)
        {
            throw new NotSupportedException();
        }

        public override string DataStoreLocation { get { return String.Empty; } }

        public override ACloudStorageDocument CreateCloudStorageDocument(ICloudEntry pEntry)
        {
            throw new NotSupportedException();
        }
 
        public override ACloudStorageDocument CreateCloudStorageDocument(string pServerPath)
        {
            throw new NotSupportedException();
        }
        public override ACloudStorageFolder GetDocuments(GetDocumentsParameters pParameters)
        {
            throw new NotSupportedException();
        }

        public override ACloudStorageFolder GetOfflineDocuments(string pFolder, CancellationToken pToken, bool pRecurse = false)
        {
            throw new NotSupportedException();
        }

        public override ACloudStorageFolder GetAddSessionDocuments(ACloudStorageDocument pDocument, CancellationToken pToken, bool pRecurse = false)
        {
            throw new NotSupportedException();
        }

        public override string GetLocalFilename(string pFilename)
        {
            throw new NotSupportedException();
        }

        public override string DownloadDocument(ACloudStorageDocument pDocument, CancellationToken pToken)
        {
            throw new NotSupportedException();
        }

        public override string DownloadDocument(string pFile, CancellationToken pToken)
        {
            throw new NotSupportedException();
        }

        public override void UploadDocument(ACloudStorageDocument pDocument, CancellationToken pToken)
        {
            throw new NotSupportedException();
        }

        public override void UploadDocument(string pFile, CancellationToken pToken)
        {
            throw new NotSupportedException();
        }

        public override ICloudDirectory CreateFolder(string pFolder, CancellationToken pToken)
        {
            return null;
        }

        public override void DeleteFolder(ICloudEntry pFolder, CancellationToken pToken)
        {
        }

        public override void DeleteFile(ICloudEntry pFile, CancellationToken pToken)
        {
        }

        public override void Login(CancellationToken pToken)
        {
        }

        public override void Logout()
        {
            throw new NotSupportedException();
        }

        public override bool CheckReachability()
        {
            return true;
        }

        public override bool AbleToLogin()
        {
            return false;
        }

        public override string GetServerRevision(ICloudEntry pEntry, CancellationToken pToken)
        {
            throw new NotSupportedException();
        }

        public override ACloudStorageDocument GetDocument(string pFullName, string pName, long pFileSize, string pLocalFile, DateTime pLocalDate, DateTime pServerDate, string pRevision, ACloudStorageAccount pService, CancellationToken pToken)
        {
            throw new NotSupportedException();
        }

        public override CloudClient GetCloudConnector()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes nothing, so its saved settings are an empty Service element.
        /// </summary>
        protected override void SaveBody(XmlTextWriter pXmlTextWriter)
        {
        }

        /// <summary>
        /// Returning empty makes the base Hash getter call this again on every read.
        /// </summary>
        public override string CreateAccountHash()
        {
            return String.Empty;
        }
    }
}
