/*
 * Backs the edit-mode actions of a document manager by mirroring the state of a parent
 * DocumentManagerViewModel, which it holds only through a weak reference. The constructor
 * subscribes to the parent's PropertyChanged and to its SelectedDocuments collection. Parent
 * property changes are either re-raised under the same name or used to recompute the mode button
 * title and the enabled flags, and selection changes recompute those flags. Commands forward to
 * the parent, act on the sync manager, or call empty virtual methods for subclasses to fill in.
 * SetDocumentsToSync toggles sync for the current selection and rebuilds the parent's
 * SyncedDocuments.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.Remote;
using SelleTro.Framework;
using Platform.Common;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
    public class DocumentManagerEditViewModel : BaseViewModel
    {
        #region Properties

        #region Get/Set
        public ICommand ModalityButtonPressed { get; protected set; }

        public ICommand ShareButtonPressed { get; protected set; }

        public ICommand MoveButtonPressed { get; protected set; }

        public ICommand CopyButtonPressed { get; protected set; }

        public ICommand RemoveButtonPressed { get; protected set; }

        public ICommand SetToSyncButtonPressed { get; protected set; }

        public ICommand PinButtonPressed { get; protected set; }

        public ICommand SyncButtonPressed { get; protected set; }

        public ICommand StopSyncButtonPressed { get; protected set; }

        /// <summary>
        /// Unlike the other commands, this one and HandleConflictButtonPressed have public setters,
        /// so callers can replace the commands that AssignCommands created.
        /// </summary>
        public ICommand ConflictButtonPressed { get; set; }

        public ICommand EditAccountButtonPressed { get; protected set; }

        public ICommand DeleteAccountButtonPressed { get; protected set; }

        public ICommand HandleConflictButtonPressed { get; set; }

        public ICommand CreateNewFolderButtonPressed { get; private set; }

        /// <summary>
        /// Enabled flags for the edit actions. AdjustOptions sets them, and each setter raises a
        /// notification under its own name.
        /// </summary>
        public bool Share
        {
            get { return _share; }
            set
            {
                _share = value;
                NotifyPropertyChanged("Share");
            }
        }

        public bool Move
        {
            get { return _move; }
            set
            {
                _move = value;
                NotifyPropertyChanged("Move");
            }
        }

        public bool ConflictResolutionFiles
        {
            get { return _conflictResolutionFiles; }
            set
            {
                _conflictResolutionFiles = value;
                NotifyPropertyChanged("ConflictResolutionFiles");
            }
        }

        public bool Copy
        {
            get { return _copy; }
            set
            {
                _copy = value;
                NotifyPropertyChanged("Copy");
            }
        }

        public bool Remove
        {
            get { return _remove; }
            set
            {
                _remove = value;
                NotifyPropertyChanged("Remove");
            }
        }

        public bool SetToSync
        {
            get { return _setToSync; }
            set
            {
                _setToSync = value;
                NotifyPropertyChanged("SetToSync");
            }
        }

        public bool Pin
        {
            get { return _pin; }
            set
            {
                _pin = value;
                NotifyPropertyChanged("Pin");
            }
        }
        #endregion

        /// <summary>
        /// Read straight from the parent; this class keeps no copy and re-announces the value when
        /// the parent raises EditModeEnabled.
        /// </summary>
        public bool EditModeEnabled { get { return ParentViewModel.EditModeEnabled; } }

        public string SetToSyncTitle { get { return Mirilix.Apple.Resources.Resources.SetToSync; } }
        public string ModeButtonTitle
        {
            get { return _modeButtonTitle; }
            protected set
            {
                _modeButtonTitle = value;
                NotifyPropertyChanged("ModeButtonTitle");
            }
        }

        /// <summary>
        /// Also read from the parent; HandleModeChange raises CurrentMode on this object when the
        /// parent's mode changes.
        /// </summary>
        public DocumentManagerModes CurrentMode { get { return ParentViewModel.CurrentMode; } }

        /// <summary>
        /// Copy of the parent's IsAtRoot. It is refreshed in the constructor, when the parent
        /// raises IsAtRoot, and before the modality command runs.
        /// </summary>
        public bool IsAtRootView { get; protected set; }

        public DocumentManagerViewModel ParentViewModel
        {
            get { return _parentViewModel.GetTarget(); } 
        }
        /// <summary>
        /// True when the parent is at its root, when the sync data store has no sync connections
        /// for the current account, or when IsOffline is true. The connection lookup runs on every
        /// read, before the other checks.
        /// </summary>
        public bool SyncDisabled
        {
            get
            {
                var connectionCount = Redline.Core.SyncManager.DataStore.GetSyncConnections(ParentViewModel.CurrentAccount).Count;
                return ParentViewModel.IsAtRoot || connectionCount == 0 || IsOffline;
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this means the parent is in offline mode, or
        /// there is a current account and its reachability check fails. A null account in online
        /// mode therefore counts as online.
        /// </summary>
        public bool IsOffline
        {
            get { return ParentViewModel.CurrentOnlineMode == CloudStorageMode.Offline || ParentViewModel.CurrentAccount != null && !ParentViewModel.CurrentAccount.CheckReachability(); }
        }

        #endregion

        #region Members

        /// <summary>
        /// Weak reference, so this field does not keep the parent alive. The constructor's event
        /// subscriptions point the other way, from the parent to this object.
        /// </summary>
        protected readonly WeakReference<DocumentManagerViewModel> _parentViewModel;
        /// <summary>
        /// The initial title matches Normal mode, and HandleModeChange updates it on each mode
        /// change.
        /// </summary>
        protected string _modeButtonTitle = Mirilix.Apple.Resources.Resources.StrEdit;

        protected bool _share;
        protected bool _move;
        protected bool _copy;
        protected bool _remove;
        protected bool _setToSync;
        protected bool _pin;
        protected bool _conflictResolutionFiles;
        protected string _selectAllButtonTitle;
        protected DocumentManagerModes _docManagerMode;
        #endregion

        #region Init
        public DocumentManagerEditViewModel(DocumentManagerViewModel pParentViewModel)
        {
            _parentViewModel = new WeakReference<DocumentManagerViewModel>(pParentViewModel);
            // IsAtRootView is set before the commands and handlers, so it reflects the parent at
            // construction time.
            IsAtRootView = ParentViewModel.IsAtRoot;
            AssignCommands();
            // From here on, the parent's property and selection changes call back into this
            // object.
            ParentViewModel.PropertyChanged += PropertyChangedHandler;
            ParentViewModel.SelectedDocuments.CollectionChanged += SelectionChangedHandler;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Recomputes the enabled flags from the parent's selection. At the root nothing is
        /// changed, so the flags keep their previous values.
        /// </summary>
        protected virtual void AdjustOptions()
        {
            if(!ParentViewModel.IsAtRoot)
            {
                var allLocal = ParentViewModel.SelectedDocuments.Values.All(d => d.IsLocal);
                var anySelected = ParentViewModel.SelectedDocuments.Count > 0;
                // All is true for an empty selection, so anySelected is needed to disable every
                // action when nothing is selected. For example, two selected documents with one
                // not local give enabled false.
                var enabled = allLocal && anySelected;
                Share = enabled;
                Move = enabled;
                Copy = enabled;
                Remove = enabled;
                Pin = enabled;
                // SetToSync ignores locality. It is true when at least one selected document
                // belongs to an account other than DocumentsFolderAccount, and false for an empty
                // selection.
                SetToSync = ParentViewModel.SelectedDocuments.Values.Any(d => !(d.Account is DocumentsFolderAccount));
                ConflictResolutionFiles = ParentViewModel.SelectedDocuments.Values.Count > 0;
            }
            
        }

        /// <summary>
        /// Normal gets the Edit title and every other mode gets Done. CurrentMode is then raised so
        /// bindings re-read the value forwarded from the parent.
        /// </summary>
        protected void HandleModeChange()
        {
            switch (ParentViewModel.CurrentMode)
            {
                case DocumentManagerModes.Normal:
                    ModeButtonTitle = Mirilix.Apple.Resources.Resources.StrEdit;
                    break;
                default:
                    ModeButtonTitle = Mirilix.Apple.Resources.Resources.Done;
                    break;
            }
            NotifyPropertyChanged("CurrentMode");
        }

        protected void AssignCommands()
        {
            ModalityButtonPressed = new RelayCommand(ModalityButtonPressedExecute, (ICommandManager)this);
            RemoveButtonPressed = new RelayCommand(RemoveButtonPressedExecute, (ICommandManager)this);
            PinButtonPressed = new RelayCommand(PinButtonPressedExecute, (ICommandManager)this);
            SetToSyncButtonPressed = new RelayCommand(SetToSyncButtonPressedExecute, (ICommandManager)this);
            SyncButtonPressed = new RelayCommand((SyncButtonPressedExecute), (ICommandManager)this);
            StopSyncButtonPressed = new RelayCommand(StopSyncButtonPressedExecute, (ICommandManager)this);
            ConflictButtonPressed = new RelayCommand(ConflictButtonPressedExecute, (ICommandManager)this);
            EditAccountButtonPressed = new RelayCommand(EditAccountButtonPressedExecute, (ICommandManager)this);
            ShareButtonPressed = new RelayCommand(ShareButtonPressedExecute, (ICommandManager)this);
            DeleteAccountButtonPressed = new RelayCommand(DeleteAccountButtonPressedExecute, (ICommandManager)this);
            MoveButtonPressed = new RelayCommand(MoveButtonPressedExecute, (ICommandManager)this);
            CopyButtonPressed = new RelayCommand(CopyButtonPressedExecute, (ICommandManager)this);
            HandleConflictButtonPressed = new RelayCommand(HandleConflictButtonPressedExecute, (ICommandManager)this);
            CreateNewFolderButtonPressed = new RelayCommand(HandleCreateNewFolderButtonPressedExecute, (ICommandManager)this);
        }

        /// <summary>
        /// The selection is matched against the parent's Documents by FullLocalFile, so selected
        /// keys with no matching document are skipped. If any matched document has no sync
        /// connection, every matched document is toggled on; only when all are already connected
        /// are they all toggled off. For example, three selected with one unsynced sets all three
        /// to sync.
        /// </summary>
        public void SetDocumentsToSync()
        {
            var selectedDocs = ParentViewModel.Documents.Where(d => ParentViewModel.SelectedDocuments.Keys.Contains(d.FullLocalFile)).ToList();
            //find out if some are already synced
            var anyNotSynced = selectedDocs.Any(d => d.SyncConnection == null);
            // Works on a dictionary copy of SyncedDocuments and writes it back after the loop, so
            // the parent collection is cleared and refilled once.
            var syncedDocs = ParentViewModel.SyncedDocuments.ToDictionary();
            foreach (var sel in selectedDocs)
            {
                try
                {
                    AApplicationBase.Core.SyncingModel.ToggleSyncSelection(sel, anyNotSynced);

                    // Sync state is computed only when turning sync on while online. Directories
                    // take the parent's directory state and files their own state, with no
                    // cancellation.
                    if (ParentViewModel.CurrentOnlineMode == CloudStorageMode.Online && anyNotSynced)
                    {
                        sel.SyncFile.State = sel.IsDirectory ? ParentViewModel.GetDirectorySyncState() : ParentViewModel.GetFileSyncState(sel, CancellationToken.None);
                    }

                    // Turning sync off removes the path, and turning it on adds the path once, so
                    // documents already listed are not duplicated.
                    if (!anyNotSynced)
                        syncedDocs.Remove(sel.FullLocalFile);
                    else if (!syncedDocs.ContainsKey(sel.FullLocalFile))
                        syncedDocs.Add(sel.FullLocalFile, sel);
                }
                catch (Exception ex)
                {
                    // A failure on one document is reported and the loop moves on, so earlier
                    // changes stay and the synced list is still rebuilt.
                    PDFUtil.Report.Err(ex);
                }
            }
            //refresh synced documents
            ParentViewModel.SyncedDocuments.Clear();
            ParentViewModel.SyncedDocuments.AddRange(syncedDocs);
        }

        public void ChangeToConflictMode()
        {
            ParentViewModel.CurrentMode = DocumentManagerModes.ConflictResolution;
        }

        /// <summary>
        /// These handlers have empty bodies and do nothing unless a subclass overrides them.
        /// </summary>
        protected virtual void ShareButtonPressedExecute(object pObject) { }
        protected virtual void EditAccountButtonPressedExecute(object pObject) { }
        protected virtual void DeleteAccountButtonPressedExecute(object pObject) { }
        protected virtual void MoveButtonPressedExecute(object pObject) { }
        protected virtual void CopyButtonPressedExecute(object pObject) { }
        protected virtual void HandleConflictButtonPressedExecute(object pObject) { }
        protected virtual void HandleCreateNewFolderButtonPressedExecute(object pObject) { }

        /// <summary>
        /// Forwards the argument unchanged to the parent's sync command.
        /// </summary>
        protected void SyncButtonPressedExecute(object pObject)
        {
            ParentViewModel.SyncButtonPressed.Execute(pObject);
        }

        protected void StopSyncButtonPressedExecute(object pObject)
        {
            Redline.Core.SyncManager.Cancel();
        }

        protected virtual void ConflictButtonPressedExecute(object pObject) { }

        /// <summary>
        /// IsAtRoot is captured before the parent's command runs, so the check below uses the
        /// location from before the switch. Afterwards, if that location was not the root, the mode
        /// is Normal and the account is not offline, the parent looks for the first conflict.
        /// </summary>
        protected void ModalityButtonPressedExecute(object pObject)
        {
            IsAtRootView = ParentViewModel.IsAtRoot;
            // Passes this view model, not the command argument, to the parent.
            ParentViewModel.ModalityButtonPressed.Execute(this);
            if(!IsAtRootView && CurrentMode == DocumentManagerModes.Normal && !ParentViewModel.CurrentAccount.IsOffline)
            {
                ParentViewModel.FindFirstConflict();
            }
        }

        protected virtual void SetToSyncButtonPressedExecute(object pObject) { }

        protected virtual void PinButtonPressedExecute(object pObject) { }

        protected virtual void RemoveButtonPressedExecute(object pObject) { }

        /// <summary>
        /// Names not listed are ignored, and most listed cases re-raise the same name on this
        /// object. CurrentMode updates the button title, FilteredDocuments recomputes the flags,
        /// and IsAtRoot refreshes IsAtRootView before re-raising.
        /// </summary>
        protected void PropertyChangedHandler(object sender, PropertyChangedEventArgs pE)
        {
            switch (pE.PropertyName)
            {
                case "CurrentMode":
                    HandleModeChange();
                    break;
                case "EditModeEnabled":
                    NotifyPropertyChanged("EditModeEnabled");
                    break;
                case "FilteredDocuments":
                    AdjustOptions();
                    break;
                case "IsAtRoot":
                    IsAtRootView = ParentViewModel.IsAtRoot;
                    NotifyPropertyChanged("IsAtRoot"); 
                    break;
                case "CurrentAccount":
                    NotifyPropertyChanged("CurrentAccount"); 
                    break;
                case "HasConflicts":
                    NotifyPropertyChanged("HasConflicts"); 
                    break;
                case "CurrentEditAccount":
                    NotifyPropertyChanged("CurrentEditAccount"); 
                    break;
                case "ConflictResolutionMode":
                    NotifyPropertyChanged("ConflictResolutionMode");
                    break;
                case "ConflictFiles":
                    NotifyPropertyChanged("ConflictFiles");
                    break;
                case "UpdateSyncBadges":
                    NotifyPropertyChanged("UpdateSyncBadges");
                    break;
            }
        }

        /// <summary>
        /// Any kind of change to the parent's selection collection recomputes the flags.
        /// </summary>
        protected void SelectionChangedHandler(object sender, NotifyCollectionChangedEventArgs pE)
        {
            AdjustOptions();
        }

        #region Events
        public event EventHandler<EventArgs> SetToSyncBegan;
        protected virtual void OnSetToSyncBegan(EventArgs pE)
        {
            if (SetToSyncBegan == null) return;
            SetToSyncBegan(this, pE);
        }
        public event EventHandler<EventArgs> SetToSyncEnded;
        /// <summary>
        /// Unlike OnSetToSyncBegan, this always tells the sync manager its data store was updated,
        /// even when nothing is subscribed.
        /// </summary>
        protected virtual void OnSetToSyncEnded(EventArgs pE)
        {
            if (SetToSyncEnded != null)
                SetToSyncEnded(this, pE);
            Mirilix.PDF.Sync.SyncManager.DoSyncDataStoreUpdated();
        }
        #endregion
        #endregion
    }
}
