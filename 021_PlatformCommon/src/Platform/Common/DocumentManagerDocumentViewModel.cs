/*
 * Presents one cloud document or folder as a list cell. It formats the modification date and size,
 * picks the thumbnail, location icon and sync badge, and exposes sync and conflict commands whose
 * handlers do nothing in this class. Sync state is derived in two steps. DocumentSyncState
 * collapses the detailed SyncStateType into four states after checking the sync connection,
 * network reachability and the online mode preference, and SyncBadgePath maps that result to an
 * image path. The computed properties read the document on each access and raise no change
 * notification of their own.
 */
using Mirilix.Core.PDF;
using Mirilix.Core.Framework;
using Mirilix.Framework.Doc.Interface;
using SelleTro.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;
using Mirilix.PDF.Sync;
using Mirilix.Apple.PDF;


namespace Platform.Common
{
    public class DocumentManagerDocumentViewModel : Mirilix.Core.Application.ViewModel.BaseViewModel, IDisposable
    {
        public enum SimplifiedSyncState { NotSynced, UpToDate, OutOfDate, InConflict }

        private string _fileName;
		private float _items;
        private string _image;
        /// <summary>
        /// Each view model gets its own list of the three resolutions, in server, local, keep-both
        /// order.
        /// </summary>
        protected List<SyncResolution> _conflictResolutionOptions = new List<SyncResolution>
        {
            new ServerResolution(),
            new LocalResolution(),
            new KeepBothResolution()
        };

        public const string OUT_OF_DATE_SYNC_BADGE = "Images/DocManagerIcons/out-of-date.png";
        public const string CONFLICT_SYNC_BADGE = "Images/DocManagerIcons/conflict.png";
        public const string UP_TO_DATE_SYNC_BADGE = "Images/DocManagerIcons/up-to-date.png";
        public const string FOLDER_THUMBNAIL = "Images/DocManagerIcons/folder-thumbnail.png";

        private ACloudStorageDocument _document;

        public DocumentManagerDocumentViewModel(ACloudStorageDocument pDocument)
        {
            Document = pDocument;

            // Only the last segment of the service path is shown; for example, "Reports/Q1.pdf"
            // gives "Q1.pdf".
            FileName = Path.GetFileName(Document.ServiceFilePathSimple);
            Items = 0;

            SyncButtonPressed = new RelayCommand(SyncButtonPressedExecute, this);
            ResolveConflict = new RelayCommand(ResolveConflictExecute, CommandManager);
        }

        #region Properties
        public ACloudStorageDocument Document
        {
            get { return _document; }
            set { _document = value; NotifyPropertyChanged("Document"); }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                NotifyPropertyChanged("FileName");
            }
        }

        public float Items
        {
            get { return _items; }
            set { _items = value; NotifyPropertyChanged("Items"); }
        }

        /// <summary>
        /// Folders show nothing. With a sync file, the date comes from whichever side the document
        /// reports as newer; otherwise the later of the local and server dates is used, with the
        /// local one on a tie. The result is prefixed with a separator and uses the current
        /// culture's general short date and time pattern.
        /// </summary>
        public string LastModified
        {
            get
            {
                if (Document.IsDirectory) return string.Empty;

                if (Document.SyncFile != null)
                {
                    return string.Format("  |  {0}", (Document.LocalIsNewer ? Document.SyncFile.LocalModificationDate : Document.SyncFile.ServerModificationDate).ToString("g"));
                }

                return string.Format("  |  {0}", (DateTime.Compare(Document.LocalModificationDate, Document.ServerModificationDate) >= 0 ? Document.LocalModificationDate : Document.ServerModificationDate).ToString("g"));
            }
        }

        public string FileSize
        {
            get
            {
                if (Document.IsDirectory)
                    return string.Empty;

                // Uses decimal units: below 1,000,000 bytes the size is shown in KB, otherwise in
                // MB, both with two decimals. For example, 512,000 bytes gives 512.00 KB,
                // 2,500,000 bytes gives 2.50 MB and an empty file gives 0.00 KB.
                var size = (float)Document.FileSize;
                return size < 1000000 ? string.Format("{0} KB", (size / 1000).ToString("n2")) : string.Format("{0} MB", (size / 1000000).ToString("n2"));
            }
        }

        public string ThumbnailImage
        {
            get { return _image; }
            set { _image = value; NotifyPropertyChanged("ThumbnailImage"); }
        }
        #endregion

        #region Sync
        public ICommand SyncButtonPressed
        {
            get;
            private set;
        }

        public ICommand ResolveConflict
        {
            get;
            private set;
        }

        public SyncStateType OutOfSync
        {
            // Reports the raw sync state, or Ready when the document has no sync file.
            get { return Document.SyncFile != null ? Document.SyncFile.State : SyncStateType.Ready; }
        }
        public string OnDeviceIcon
        {
            get
            {
                if (Document.IsDirectory) return FOLDER_THUMBNAIL;
                return Document.IsLocal ? DocumentManagerViewModel.DEVICE_BUTTON_PATH : DocumentManagerViewModel.CLOUD_BUTTON_PATH;
            }
        }

        public virtual string SyncBadgePath
        {
            get
            {
                switch (DocumentSyncState)
                {
                    // NotSynced, and any value not listed below, shows no badge.
                    default:
                        {
                            return string.Empty;
                        }
                    case SimplifiedSyncState.UpToDate:
                        {
                            return UP_TO_DATE_SYNC_BADGE;
                        }
                    case SimplifiedSyncState.OutOfDate:
                        {
                            return OUT_OF_DATE_SYNC_BADGE;
                        }
                    case SimplifiedSyncState.InConflict:
                        {
                            return CONFLICT_SYNC_BADGE;
                        }
                }
            }
        }

		public SimplifiedSyncState DocumentSyncState
        {
            get
            {
                // All three conditions are needed before any badge state: a sync connection, a
                // reachable network and an online mode other than device only. Failing any of them
                // yields NotSynced.
                if (IsSetToSync && Factory.Reachability.CheckReachability() 
                    && ApplePreferences.Keg.DocumentManagerOnlineMode != CloudStorageMode.DeviceOnly)
                {
					// A missing sync file makes the switch value null, which matches no case and
					// falls through to NotSynced, as does any state not listed here.
					switch (Document?.SyncFile?.State)
					{
						case SyncStateType.Ready:
						case SyncStateType.Scanning:
						case SyncStateType.Paused:
							return SimplifiedSyncState.UpToDate;
						case SyncStateType.Added:
						case SyncStateType.Executing:
						case SyncStateType.Downloading:
						case SyncStateType.Uploading:
						case SyncStateType.PendingDownload:
						case SyncStateType.PendingUpload:
						case SyncStateType.InProgress:
						case SyncStateType.PendingDelete:
							return SimplifiedSyncState.OutOfDate;
						case SyncStateType.Exception:
						case SyncStateType.Conflict:
							return SimplifiedSyncState.InConflict;
					}
                }
                return SimplifiedSyncState.NotSynced;
            }
        }
        public string DisplayThumbnail
        {
            get
            {
                if (Document.IsDirectory)
                    return FOLDER_THUMBNAIL;
                // For local documents, a file named 0 under the thumbnail folder is checked on
                // disk on each read. If that file is absent, or the document is cloud-only,
                // ThumbnailImage is used.
                if (Document.IsLocal)
                    return File.Exists(Document.FirstThumbnailFilePath + "/0") ? Document.FirstThumbnailFilePath + "/0" : ThumbnailImage;
                return ThumbnailImage;
            }
        }

        public bool IsSetToSync
		{
			get { return Document?.SyncConnection != null; }
		}

        public List<SyncResolution> ConflictResolutionOptions
        {
            get { return _conflictResolutionOptions; }
        }

        private static List<DocumentManagerModes> _modesToDisableBadges;
        public static List<DocumentManagerModes> ModesToDisableBadges
        {
            get
            {
                // Created on first access and shared by all instances. The list itself is
                // returned, so a change made through one caller is seen everywhere.
                return _modesToDisableBadges ?? (_modesToDisableBadges = new List<DocumentManagerModes>
                {
					DocumentManagerModes.Edit,
                    DocumentManagerModes.ConflictResolution,
                });
            }
        }

        protected virtual void ResolveConflictExecute(object pObject)
        {
        }
        protected virtual void SyncButtonPressedExecute(object pObject)
        {
        }
        #endregion

        /// <summary>
        /// Returns a new resolution object on each call; any policy value other than the three
        /// handled gives null.
        /// </summary>
        public SyncResolution DetermineResolution(SyncConflictPolicyType pType)
        {
            switch (pType)
            {
                case SyncConflictPolicyType.KeepBoth:
                    return new KeepBothResolution();
                case SyncConflictPolicyType.Local:
                    return new LocalResolution();
                case SyncConflictPolicyType.Server:
                    return new ServerResolution();
            }
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Does nothing here. The public Dispose passes true, so subclasses release their resources
        /// by overriding this method.
        /// </summary>
        protected virtual void Dispose(bool pIsDisposing)
        {
        }

        #region Event methods
        public event EventHandler<EventArgs> CellIconsChanged;
        /// <summary>
        /// Raised with a null sender, and only when a handler is attached.
        /// </summary>
        public virtual void OnCellIconsChanged(EventArgs e)
        {
            if (CellIconsChanged == null)
                return;

            CellIconsChanged(null, e);
        }

        #endregion
    }
}
