using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Application.Helpers;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Core.Graphics;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// State of the session the user is in. The application redraws the document views when
    /// MyPermissions changes, because the rights decide what may be marked up. While the user is in
    /// no session, Session is null, the lists are empty and the session commands cannot run.
    /// </summary>
    public partial class StudioSessionViewModel : BaseViewModel
    {
        IReadOnlyCollection<SessionPermissionType> _myPermissions;
        readonly IStudioDialogService _dialogService;
        readonly CommandRequery _requery = new CommandRequery();

        StudioSession _session;
        string _sessionTitle;
        string _selectedStatus;
        string _chatMessage;
        BBColor _chatBackgroundColor = BBColor.Transparent;
        StudioSortType _documentSortType = StudioSortType.Alpha;
        List<string> _availableStatuses = new List<string>();
        ObservableCollection<StudioSessionAttendee> _sessionAttendeesList = new ObservableCollection<StudioSessionAttendee>();
        ObservableCollection<StudioSessionDocument> _sessionDocumentList = new ObservableCollection<StudioSessionDocument>();
        ObservableCollection<StudioSessionChat> _chatList = new ObservableCollection<StudioSessionChat>();
        ObservableCollection<DisplayablePendingItem> _pendingList = new ObservableCollection<DisplayablePendingItem>();

        /// <summary>
        /// pDialogService shows the finish, report and invitation dialogs; without one those
        /// commands show nothing.
        /// </summary>
        public StudioSessionViewModel(IStudioDialogService pDialogService = null)
        {
            _dialogService = pDialogService;

            LeaveSessionCommand = new AsyncCommand(LeaveSession, o => InSession, _requery);
            FinishSessionCommand = new RelayCommand(async o => await FinishSession(), o => HasPermission(SessionPermissionType.FullControl), _requery);
            SessionReportCommand = new RelayCommand(o => SessionReport(), o => InSession, _requery);
            LaunchSettingsCommand = new RelayCommand(o => LaunchSettings(), o => HasPermission(SessionPermissionType.FullControl), _requery);
            AttendeeAccessCommand = new RelayCommand(o => AttendeeAccess(), o => HasPermission(SessionPermissionType.FullControl), _requery);
            InviteAttendeesCommand = new RelayCommand(o => InviteAttendees(), o => HasPermission(SessionPermissionType.AddToSession), _requery);
            UploadSessionDocumentsCommand = new RelayCommand(o => UploadSessionDocuments(), o => HasPermission(SessionPermissionType.AddDocuments), _requery);
            DeleteDocumentCommand = new AsyncCommand(DeleteDocument, CanDeleteDocument, _requery);
            CheckinFromSessionCommand = new AsyncCommand(o => Task.CompletedTask, o => o is StudioSessionDocument && HasPermission(SessionPermissionType.FullControl), _requery);
            OpenSessionDocumentCommand = new AsyncCommand(OpenSessionDocument, o => InSession, _requery);
            ChatCommand = new AsyncCommand(Chat, o => InSession && !string.IsNullOrWhiteSpace(ChatMessage), _requery);
            ChatSelectedCommand = new RelayCommand(o => SelectedChat = o as StudioSessionChat, _requery);
            AttendeeSelectedCommand = new RelayCommand(o => SelectedAttendee = o as StudioSessionAttendee, _requery);
            FollowAttendeeCommand = new RelayCommand(o => FollowAttendee(o as StudioSessionAttendee), CanFollow, _requery);
            PendingItemCommand = new RelayCommand(o => SelectedChat = o as StudioSessionChat, _requery);
            PendingDocOpenCommand = new RelayCommand(o => global::Mac.Common.Application.AApplicationMac.Core.GetFactory().GetFileOpenHandler().Open(o as string), o => InSession, _requery);
            ChangeChatFilterCommand = new RelayCommand(o => ChangeFilter(f => f.ShowChat = !f.ShowChat), o => InSession, _requery);
            ChangeMarkupFilterCommand = new RelayCommand(o => ChangeFilter(f => f.ShowMarkup = !f.ShowMarkup), o => InSession, _requery);
            ChangeDocumentFilterCommand = new RelayCommand(o => ChangeFilter(f => f.ShowDocument = !f.ShowDocument), o => InSession, _requery);
            ChangeAttendeeFilterCommand = new RelayCommand(o => ChangeFilter(f => f.ShowAttendee = !f.ShowAttendee), o => InSession, _requery);
            ChangeAlertFilterCommand = new RelayCommand(o => ChangeFilter(f => f.ShowAlert = !f.ShowAlert), o => InSession, _requery);
        }

        /// <summary>
        /// Raised when the user starts following another attendee; the application then switches
        /// to the follow interaction.
        /// </summary>
        public event Action FollowingStarted;

        /// <summary>
        /// The rights the session gives the signed-in user; null while the user is in no session.
        /// </summary>
        public IReadOnlyCollection<SessionPermissionType> MyPermissions
        {
            get
            {
                return _myPermissions;
            }
            set
            {
                _myPermissions = value;
                NotifyPropertyChanged("MyPermissions");
                _requery.Raise();
            }
        }

        /// <summary>
        /// The session the user is in; null when in none. Setting it takes its documents and its
        /// record into the lists; clearing it empties them and drops the rights.
        /// </summary>
        public StudioSession Session
        {
            get
            {
                return _session;
            }
            set
            {
                Unhook(_session);
                _session = value;
                if (_session == null)
                {
                    _myPermissions = null;
                    SessionTitle = string.Empty;
                    SessionAttendeesList = new ObservableCollection<StudioSessionAttendee>();
                    PendingList = new ObservableCollection<DisplayablePendingItem>();
                    SelectedChat = null;
                    SelectedAttendee = null;
                    NotifyPropertyChanged("MyPermissions");
                }
                else if (_session.IsHost)
                {
                    // The host has full control: his rights are known before the session's views
                    // are built (the Finish button reads them once).
                    _myPermissions = new List<SessionPermissionType> { SessionPermissionType.FullControl };
                }
                SessionDocumentList = new ObservableCollection<StudioSessionDocument>(SortedDocuments());
                ChatList = _session != null ? _session.History.Chats : new ObservableCollection<StudioSessionChat>();
                NotifyPropertyChanged("Session");
                _requery.Raise();
                Hook(_session);
            }
        }

        /// <summary>
        /// A joined session's title, attendees and rights come from the server, and its events
        /// keep them, the record and the documents up to date.
        /// </summary>
        void Hook(StudioSession pSession)
        {
            if (pSession == null || !pSession.IsConnected)
            {
                return;
            }
            SessionTitle = pSession.Name ?? string.Empty;
            pSession.ChatReceived += OnChatReceived;
            pSession.AttendeesChanged += OnAttendeesChanged;
            pSession.AccessChanged += OnAccessChanged;
            pSession.DocumentsChanged += OnDocumentsChanged;
            pSession.SessionUpdated += OnSessionUpdated;
            OnAttendeesChanged();
            OnAccessChanged(null);
            HookMarkups(pSession);
        }

        void Unhook(StudioSession pSession)
        {
            if (pSession != null)
            {
                pSession.ChatReceived -= OnChatReceived;
                pSession.AttendeesChanged -= OnAttendeesChanged;
                pSession.AccessChanged -= OnAccessChanged;
                pSession.DocumentsChanged -= OnDocumentsChanged;
                pSession.SessionUpdated -= OnSessionUpdated;
                UnhookMarkups(pSession);
            }
        }

        void OnChatReceived(StudioSessionChat pChat)
        {
            var session = _session;
            OnMain(() =>
            {
                if (session == _session && !session.History.Chats.Any(c => c.Index == pChat.Index))
                {
                    session.History.Chats.Add(pChat);
                }
            });
        }

        async void OnAttendeesChanged()
        {
            var session = _session;
            try
            {
                var attendees = await session.GetAttendees();
                OnMain(() =>
                {
                    if (session == _session)
                    {
                        SessionAttendeesList = new ObservableCollection<StudioSessionAttendee>(attendees);
                    }
                });
            }
            catch (LegacyStudioException)
            {
            }
        }

        /// <summary>
        /// The user's own rights are asked again when they may have changed (pEmail null: always).
        /// </summary>
        async void OnAccessChanged(string pEmail)
        {
            var session = _session;
            try
            {
                var permissions = await session.GetMyPermissions();
                OnMain(() =>
                {
                    if (session == _session)
                    {
                        MyPermissions = permissions;
                    }
                });
            }
            catch (LegacyStudioException)
            {
            }
        }

        async void OnDocumentsChanged()
        {
            var session = _session;
            try
            {
                await session.RefreshDocuments();
                OnMain(() =>
                {
                    if (session == _session)
                    {
                        SessionDocumentList = new ObservableCollection<StudioSessionDocument>(SortedDocuments());
                    }
                });
            }
            catch (LegacyStudioException)
            {
            }
        }

        /// <summary>
        /// The session was finished by its host: the user is out of it.
        /// </summary>
        void OnSessionUpdated()
        {
            var session = _session;
            OnMain(() =>
            {
                if (session != null && session == _session)
                {
                    LeaveSessionCommand.ExecuteAsync();
                }
            });
        }

        static void OnMain(Action pAction)
        {
            Mirilix.Framework.Util.MainThreadInvoker.ExecuteInvokeOnMainThread(pAction);
        }

        public string SessionTitle
        {
            get { return _sessionTitle; }
            set { _sessionTitle = value; NotifyPropertyChanged("SessionTitle"); }
        }

        public ObservableCollection<StudioSessionAttendee> SessionAttendeesList
        {
            get { return _sessionAttendeesList; }
            set { _sessionAttendeesList = value; NotifyPropertyChanged("SessionAttendeesList"); }
        }

        /// <summary>
        /// The session's documents in the order DocumentSortType gives.
        /// </summary>
        public ObservableCollection<StudioSessionDocument> SessionDocumentList
        {
            get { return _sessionDocumentList; }
            private set { _sessionDocumentList = value; NotifyPropertyChanged("SessionDocumentList"); }
        }

        /// <summary>
        /// Alpha lists the documents by name; Date in the order they were added to the session.
        /// </summary>
        public StudioSortType DocumentSortType
        {
            get
            {
                return _documentSortType;
            }
            set
            {
                _documentSortType = value;
                NotifyPropertyChanged("DocumentSortType");
                SessionDocumentList = new ObservableCollection<StudioSessionDocument>(SortedDocuments());
            }
        }

        /// <summary>
        /// The session record shown in the record tab, oldest first.
        /// </summary>
        public ObservableCollection<StudioSessionChat> ChatList
        {
            get { return _chatList; }
            private set { _chatList = value; NotifyPropertyChanged("ChatList"); }
        }

        /// <summary>
        /// What the user has typed in the chat field and not yet sent.
        /// </summary>
        public string ChatMessage
        {
            get
            {
                return _chatMessage;
            }
            set
            {
                _chatMessage = value;
                NotifyPropertyChanged("ChatMessage");
                _requery.Raise();
            }
        }

        /// <summary>
        /// Session changes waiting to be sent: chats and documents.
        /// </summary>
        public ObservableCollection<DisplayablePendingItem> PendingList
        {
            get { return _pendingList; }
            private set { _pendingList = value; NotifyPropertyChanged("PendingList"); }
        }

        /// <summary>
        /// The statuses offered in the status box.
        /// </summary>
        public List<string> AvailableStatuses
        {
            get { return _availableStatuses; }
            set { _availableStatuses = value ?? new List<string>(); NotifyPropertyChanged("AvailableStatuses"); }
        }

        /// <summary>
        /// The user's status in the session; it is shown after the user's name in the attendee
        /// list.
        /// </summary>
        public string SelectedStatus
        {
            get
            {
                return _selectedStatus;
            }
            set
            {
                _selectedStatus = value;
                var me = Me;
                if (me != null)
                {
                    me.StatusMessage = value;
                }
                NotifyPropertyChanged("SelectedStatus");
            }
        }

        /// <summary>
        /// The colour behind the record tabs; anything but transparent asks for the user's
        /// attention.
        /// </summary>
        public BBColor ChatBackgroundColor
        {
            get { return _chatBackgroundColor; }
            set { _chatBackgroundColor = value; NotifyPropertyChanged("ChatBackgroundColor"); }
        }

        /// <summary>
        /// The record entry last picked in the record or pending list.
        /// </summary>
        public StudioSessionChat SelectedChat { get; private set; }

        /// <summary>
        /// The attendee last picked in the attendee list.
        /// </summary>
        public StudioSessionAttendee SelectedAttendee { get; private set; }

        public IAsyncCommand LeaveSessionCommand { get; private set; }

        public ICommand FinishSessionCommand { get; private set; }

        public ICommand SessionReportCommand { get; private set; }

        public ICommand LaunchSettingsCommand { get; private set; }

        public ICommand AttendeeAccessCommand { get; private set; }

        public ICommand InviteAttendeesCommand { get; private set; }

        public ICommand UploadSessionDocumentsCommand { get; private set; }

        /// <summary>
        /// Takes the StudioSessionDocument to remove from the session.
        /// </summary>
        public IAsyncCommand DeleteDocumentCommand { get; private set; }

        public IAsyncCommand CheckinFromSessionCommand { get; private set; }

        public ICommand OpenSessionDocumentCommand { get; private set; }

        /// <summary>
        /// Sends ChatMessage: it joins the pending list until the session takes it, and the chat
        /// field is emptied.
        /// </summary>
        public IAsyncCommand ChatCommand { get; private set; }

        public ICommand ChatSelectedCommand { get; private set; }

        public ICommand AttendeeSelectedCommand { get; private set; }

        /// <summary>
        /// Takes the StudioSessionAttendee the user is to follow.
        /// </summary>
        public ICommand FollowAttendeeCommand { get; private set; }

        public ICommand PendingItemCommand { get; private set; }

        /// <summary>
        /// Opens a pending document: takes its file's path (the pending row's DocumentName).
        /// </summary>
        public ICommand PendingDocOpenCommand { get; private set; }

        /// <summary>
        /// Each of these shows or hides one kind of entry of the session record.
        /// </summary>
        public ICommand ChangeChatFilterCommand { get; private set; }

        public ICommand ChangeMarkupFilterCommand { get; private set; }

        public ICommand ChangeDocumentFilterCommand { get; private set; }

        public ICommand ChangeAttendeeFilterCommand { get; private set; }

        public ICommand ChangeAlertFilterCommand { get; private set; }

        void ChangeFilter(Action<HistoryFilters> pToggle)
        {
            if (InSession)
            {
                pToggle(_session.History.Filters);
            }
        }

        bool InSession
        {
            get { return _session != null; }
        }

        /// <summary>
        /// The signed-in user's own row in the attendee list; null when in no session.
        /// </summary>
        StudioSessionAttendee Me
        {
            get { return _session == null ? null : _sessionAttendeesList.FirstOrDefault(a => a.UserID == _session.UserID); }
        }

        /// <summary>
        /// Full control gives every right.
        /// </summary>
        bool HasPermission(SessionPermissionType pPermission)
        {
            return InSession && _myPermissions != null
                && (_myPermissions.Contains(pPermission) || _myPermissions.Contains(SessionPermissionType.FullControl));
        }

        IEnumerable<StudioSessionDocument> SortedDocuments()
        {
            if (_session == null)
            {
                return Enumerable.Empty<StudioSessionDocument>();
            }
            if (_documentSortType == StudioSortType.Alpha)
            {
                return _session.Documents.OrderBy(d => d.Id?.name, StringComparer.CurrentCultureIgnoreCase);
            }
            return _session.Documents;
        }

        /// <summary>
        /// A document may be removed by the user who added it, or by a user with full control.
        /// Asked without a document (the rows do, to show their delete button), the answer is
        /// whether the user may add, and so remove, documents at all.
        /// </summary>
        bool CanDeleteDocument(object pDocument)
        {
            if (pDocument == null)
            {
                return HasPermission(SessionPermissionType.AddDocuments);
            }
            var document = pDocument as StudioSessionDocument;
            if (document == null || !InSession)
            {
                return false;
            }
            if (HasPermission(SessionPermissionType.FullControl))
            {
                return true;
            }
            return document.Info?.data != null && document.Info.data.UploaderID == _session.UserID;
        }

        Task DeleteDocument(object pDocument)
        {
            if (CanDeleteDocument(pDocument))
            {
                var document = (StudioSessionDocument)pDocument;
                _session.Documents.Remove(document);
                _sessionDocumentList.Remove(document);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The chat line waits in the pending list until the session has taken it; a session that
        /// is not connected keeps it there.
        /// </summary>
        async Task Chat(object pUnused)
        {
            if (!InSession || string.IsNullOrWhiteSpace(ChatMessage))
            {
                return;
            }
            var pending = new DisplayablePendingItem(DisplayablePendingItem.ItemType.Chat, null, string.Empty, ChatMessage.Trim());
            _pendingList.Add(pending);
            ChatMessage = string.Empty;
            if (_session.IsConnected)
            {
                await _session.Chat(pending.Message);
                _pendingList.Remove(pending);
            }
        }

        /// <summary>
        /// Opens a StudioSessionDocument in a tab, from the session cache, where it is downloaded
        /// the first time (under the session's id and the document's name).
        /// </summary>
        async Task OpenSessionDocument(object pDocument)
        {
            var document = pDocument as StudioSessionDocument;
            var session = _session;
            if (document == null || session == null || !session.IsConnected)
            {
                return;
            }
            var path = CachePath(session, document);
            if (!System.IO.File.Exists(path))
            {
                var content = await session.DownloadDocument(document);
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                System.IO.File.WriteAllBytes(path, content);
            }
            OnMain(() => global::Mac.Common.Application.AApplicationMac.Core.GetFactory().GetFileOpenHandler().Open(path));
        }

        /// <summary>
        /// The user cannot follow himself, nobody while out of a session, nor an attendee who is
        /// offline.
        /// </summary>
        bool CanFollow(object pAttendee)
        {
            var attendee = pAttendee as StudioSessionAttendee;
            var me = Me;
            return attendee != null && me != null && attendee != me && attendee.UserID != me.UserID && attendee.Online;
        }

        void FollowAttendee(StudioSessionAttendee pAttendee)
        {
            if (!CanFollow(pAttendee))
            {
                return;
            }
            Me.FollowTarget = pAttendee;
            FollowingStarted?.Invoke();
        }

        /// <summary>
        /// Ends following: the user's row shows his own position again.
        /// </summary>
        public void StopFollowing()
        {
            var me = Me;
            if (me != null)
            {
                me.FollowTarget = null;
            }
        }

        async Task LeaveSession(object pUnused)
        {
            StopFollowing();
            var session = _session;
            Session = null;
            await session.Leave();
        }


        void UploadSessionDocuments()
        {
            if (_dialogService != null && InSession)
            {
                _dialogService.PresentSystemFileBrowser(QueueUploads, null, false, true);
            }
        }

        /// <summary>
        /// Each chosen file is uploaded to the session, as New Session does; it waits in the
        /// pending list, under its file name, until the session lists it. A failed upload is
        /// reported for its pending item: Retry uploads it again, Delete drops the pending row,
        /// Work Offline leaves it pending.
        /// </summary>
        async Task QueueUploads(IEnumerable<FileModel> pFiles)
        {
            var session = _session;
            foreach (var file in pFiles)
            {
                var name = System.IO.Path.GetFileName(file.FilePath);
                var pending = new DisplayablePendingItem(DisplayablePendingItem.ItemType.Document, null, Mirilix.Core.Localization.Properties.Resources.StrPendingUpload, name)
                {
                    DocumentName = file.FilePath
                };
                _pendingList.Add(pending);
                var failed = new PendingItem { Message = name };
                var option = FailedUploadProcessEnum.Retry;
                while (option == FailedUploadProcessEnum.Retry)
                {
                    try
                    {
                        await session.AddDocument(file.FilePath);
                        break;
                    }
                    catch (Exception e)
                    {
                        failed.UploadError = e;
                    }
                    option = _dialogService.PresentSessionUploadIssueDialog(failed);
                }
                if (option != FailedUploadProcessEnum.Retry)
                {
                    if (option == FailedUploadProcessEnum.Delete)
                    {
                        _pendingList.Remove(pending);
                    }
                    continue;
                }
                await session.RefreshDocuments();
                if (session == _session)
                {
                    SessionDocumentList = new ObservableCollection<StudioSessionDocument>(SortedDocuments());
                }
                _pendingList.Remove(pending);
            }
        }

        /// <summary>
        /// The session as its settings show it; the user is its host with full control.
        /// </summary>
        SessionModel CreateSessionModel()
        {
            return new SessionModel(_session.ID, SessionTitle, HasPermission(SessionPermissionType.FullControl));
        }

        /// <summary>
        /// A session's settings have the general, attendee access and permissions pages; folder
        /// permissions belong to projects. The general page counts the session's attendees and
        /// documents as the panel lists them.
        /// </summary>
        void LaunchSettings()
        {
            if (_dialogService != null && InSession)
            {
                var model = CreateSessionModel();
                var general = new SessionSettingsGeneralViewModel(model)
                {
                    TotalUsers = SessionAttendeesList.Count, TotalFiles = SessionDocumentList.Count,
                    TotalSpace = SelleTro.Redline.FileSizeFormatter.GetFormattedFileSize(SessionDocumentList.Sum(d => d.Info.data.Size)),
                    CreatedDate = _session.Created.ToLocalTime().ToString("d", System.Globalization.CultureInfo.CurrentCulture)
                };
                _dialogService.PresentSessionSettingsDialog(CreateSettingsViewModel(new SessionSettingsViewModel(model, general,
                    CreateAttendeeAccessViewModel(), CreatePermissionsViewModel(), null)));
            }
        }

        void AttendeeAccess()
        {
            if (_dialogService != null && InSession)
            {
                _dialogService.PresentAttendeeAccessDialog(CreateAttendeeAccessViewModel());
            }
        }

        void InviteAttendees()
        {
            if (_dialogService != null && InSession)
            {
                var invitation = new AttendeeInvitationViewModel();
                invitation.InviteCommand = new AsyncCommand(o => Invite(_session, invitation), _requery);
                _dialogService.PresentAttendeeInvitationDialog(invitation);
            }
        }
    }
}
