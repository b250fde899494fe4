/*
 * Keeps the state behind the Studio dock tab and turns its menu and list clicks into work done by
 * the application's StudioViewModel, which it is handed in the constructor. Changes of that view
 * model's CurrentViewModel, of its session view model's Session, and most of the tab's own
 * commands lead to RefreshLoginState. That method either empties everything for a signed-out user
 * or rebuilds the shown lists and starts LoadLists. LoadLists fills the master lists _allProjects
 * and _allSessions from the server; ApplyProjects and ApplySessions then derive the filtered,
 * sorted ProjectList and SessionList from them. The filter and sort commands only change one
 * choice and re-run the matching Apply method, and row commands receive the clicked row as their
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppKit;
using Mac.Common;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.Client.Utilities;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// State of the Studio dock tab: whether a user is signed in and online, which list the
    /// navigator shows, the project and session lists with their filter and sort choices, and the
    /// servers to sign in to. Signing in and out goes through the application's StudioViewModel
    /// and its dialogs; the lists come from the signed-in server, so they stay empty while nobody
    /// is signed in.
    /// </summary>
    public class DockTabStudioViewModel : BaseViewModel
    {
        /// <summary>
        /// The mark of the chosen filter and of the chosen sort order in the header menus.
        /// </summary>
        public const string ICON_CHECKED = "Resources/Misc/checkmark<theme>.svg";

        /// <summary>
        /// Given to each entry of ServerConfigViewModels when RefreshServers rebuilds them.
        /// </summary>
        public const string ICON_SERVER = "Resources/Misc/connected<theme>.svg";

        /// <summary>
        /// Given to every project row that LoadLists builds.
        /// </summary>
        public const string ICON_PROJECT = "Resources/Studio/studio_project<theme>.svg";

        /// <summary>
        /// Given to every session row, both the user's own sessions and those listed under a
        /// project.
        /// </summary>
        public const string ICON_SESSION = "Resources/Studio/studio_session<theme>.svg";

        /// <summary>
        /// Source of the sign-in state, the server profiles, the active projects and the joined
        /// session; this class reads them from it each time they are needed.
        /// </summary>
        private readonly StudioViewModel _studio;

        private bool _isOnline;
        private bool _isConnectionInProgress;
        private bool _isBusy;
        private bool _isInProjectListView;
        private bool _isLoadingSession;
        /// <summary>
        /// Counts the LoadLists calls that got a connection; each fetch keeps its own number, so
        /// only the latest one started writes the lists and clears IsConnectionInProgress. Example:
        /// fetches 3 and 4 overlap; when 3 finishes, _listLoads is already 4, so its results are
        /// dropped.
        /// </summary>
        private int _listLoads;

        /// <summary>
        /// Every project and session fetched from the server, before any filter or sort; cleared on
        /// sign-out and edited by the Forget commands.
        /// </summary>
        private List<DockTabStudioItemProjectViewModel> _allProjects = new List<DockTabStudioItemProjectViewModel>();
        private List<DockTabStudioItemSessionViewModel> _allSessions = new List<DockTabStudioItemSessionViewModel>();
        /// <summary>
        /// What the views bind to, rebuilt by ApplyProjects and ApplySessions; null while signed
        /// out.
        /// </summary>
        private List<DockTabStudioItemProjectViewModel> _projectList;
        private List<DockTabStudioItemSessionViewModel> _sessionList;

        /// <summary>
        /// The current filter and sort choices; sign-out does not reset them, so they apply again
        /// to the next lists.
        /// </summary>
        private ListFilter _projectFilter = ListFilter.All;
        private ListFilter _sessionFilter = ListFilter.All;
        private ListSort _projectSort = ListSort.Date;
        private ListSort _sessionSort = ListSort.Date;

        public DockTabStudioViewModel(StudioViewModel pStudio)
        {
            _studio = pStudio;
            // The navigator starts on the project list.
            _isInProjectListView = true;
            ServerConfigViewModels = new ObservableCollection<ServerConfigViewModel>();
            // What the Studio panel shows changes when the user signs in or out, switches server,
            // or opens or leaves a project or a session: the lists are fetched again then.
            _studio.PropertyChanged += (s, e) => { if (e.PropertyName == "CurrentViewModel") RefreshLoginState(); };
            _studio.SessionViewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "Session") RefreshLoginState(); };

            LoginCommand = new RelayCommand(o => Login(), this);
            // Sign-out is offered only while someone is signed in.
            LogoutCommand = new RelayCommand(o => Logout(), o => IsLoggedIn, this);
            ShowManageServersViewCommand = new RelayCommand(o => ShowManageServers(), this);
            SwitchServerCommand = new RelayCommand(o => SwitchServer(o as string), this);
            ToggleOnlineModeCommand = new RelayCommand(o => ToggleOnlineMode(), this);
            ControlLoadedCommand = new RelayCommand(o => RefreshLoginState(), this);
            ShowProjectListCommand = new RelayCommand(o => IsInProjectListView = true, this);
            ShowSessionListCommand = new RelayCommand(o => IsInProjectListView = false, this);

            FilterAllProjectsCommand = new RelayCommand(o => SetProjectFilter(ListFilter.All), this);
            FilterMyProjectsCommand = new RelayCommand(o => SetProjectFilter(ListFilter.My), this);
            FilterAttendedProjectsCommand = new RelayCommand(o => SetProjectFilter(ListFilter.Attended), this);
            SortProjectsByDateCommand = new RelayCommand(o => SetProjectSort(ListSort.Date), this);
            SortProjectsByNameCommand = new RelayCommand(o => SetProjectSort(ListSort.Name), this);
            SortProjectsByIdCommand = new RelayCommand(o => SetProjectSort(ListSort.Id), this);
            FilterAllSessionsCommand = new RelayCommand(o => SetSessionFilter(ListFilter.All), this);
            FilterMySessionsCommand = new RelayCommand(o => SetSessionFilter(ListFilter.My), this);
            FilterAttendedSessionsCommand = new RelayCommand(o => SetSessionFilter(ListFilter.Attended), this);
            SortSessionsByDateCommand = new RelayCommand(o => SetSessionSort(ListSort.Date), this);
            SortSessionsByNameCommand = new RelayCommand(o => SetSessionSort(ListSort.Name), this);
            SortSessionsByIdCommand = new RelayCommand(o => SetSessionSort(ListSort.Id), this);

            // Joining, creating, opening, deleting and finishing are the server's work: they run
            // only for a signed-in user, and the user's connection does them.
            JoinProjectByIdCommand = new RelayCommand(o => RequireLogin(_studio.RecentsViewModel.JoinProjectByIDCommand), this);
            CreateNewProjectCommand = new RelayCommand(o => RequireLogin(_studio.RecentsViewModel.CreateProjectCommand), this);
            JoinSessionByIdCommand = new RelayCommand(o => RequireLogin(_studio.RecentsViewModel.JoinByIDCommand), this);
            NewSessionCommand = new RelayCommand(o => RequireLogin(_studio.RecentsViewModel.CreateSessionCommand), this);
            // The open commands cast their parameter directly, so they expect a row of the
            // matching type; both are enabled only while signed in.
            ProjectItemOpenCommand = new AsyncCommand(o => OpenProject((DockTabStudioItemProjectViewModel)o), o => IsLoggedIn, this);
            SessionItemOpenCommand = new AsyncCommand(o => OpenSession((DockTabStudioItemSessionViewModel)o), o => IsLoggedIn, this);
            // The program offers nothing to manage notifications with.
            ManageNotificationsCommand = new RelayCommand(o => RequireLogin(), o => IsLoggedIn, this);
            // Delete checks the parameter's type in its can-execute; Finish also refuses an
            // archived session, which is already finished.
            DeleteProjectCommand = new AsyncCommand(o => DeleteProject((DockTabStudioItemProjectViewModel)o), o => IsLoggedIn && o is DockTabStudioItemProjectViewModel, this);
            FinishSessionCommand = new AsyncCommand(o => FinishSession((DockTabStudioItemSessionViewModel)o), o => IsLoggedIn && o is DockTabStudioItemSessionViewModel session && !session.IsArchived, this);

            // The copy commands take the row as parameter; a missing or wrong-typed one gives
            // null, which CopyToPasteboard ignores.
            CopyProjectIdCommand = new RelayCommand(o => CopyToPasteboard((o as DockTabStudioItemProjectViewModel)?.Id), this);
            CopySessionIdCommand = new RelayCommand(o => CopyToPasteboard((o as DockTabStudioItemSessionViewModel)?.Id), this);
            // An invite can be copied only for a session that is not archived.
            CopySessionInviteCommand = new RelayCommand(o => CopyToPasteboard(SessionInvite(o as DockTabStudioItemSessionViewModel)),
                                                        o => o is DockTabStudioItemSessionViewModel session && !session.IsArchived, this);
            // Forgetting only drops the row from the lists held here; no server call is made.
            ForgetProjectCommand = new RelayCommand(o => ForgetProject(o as DockTabStudioItemProjectViewModel), this);
            ForgetSessionCommand = new RelayCommand(o => ForgetSession(o as DockTabStudioItemSessionViewModel), this);
        }

        #region State

        /// <summary>
        /// Read live from the studio; views hear of a change only when RefreshLoginState announces
        /// it.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return _studio.IsLoggedIn; }
        }

        /// <summary>
        /// Set from the studio's Online flag on every refresh while signed in, and flipped by
        /// ToggleOnlineMode.
        /// </summary>
        public bool IsOnline
        {
            get { return _isOnline; }
            private set { SetField(ref _isOnline, value, nameof(IsOnline)); }
        }

        /// <summary>
        /// True while a LoadLists fetch runs; only the latest fetch started clears it.
        /// </summary>
        public bool IsConnectionInProgress
        {
            get { return _isConnectionInProgress; }
            private set { SetField(ref _isConnectionInProgress, value, nameof(IsConnectionInProgress)); }
        }

        /// <summary>
        /// Set while the login dialog is being presented by Login.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set { SetField(ref _isBusy, value, nameof(IsBusy)); }
        }

        /// <summary>
        /// The navigator shows the projects (with their sessions) rather than the sessions alone.
        /// </summary>
        public bool IsInProjectListView
        {
            get { return _isInProjectListView; }
            set
            {
                _isInProjectListView = value;
                // Every request is announced, so the tab moves to the asked list even when the
                // value stays the same.
                NotifyPropertyChanged(nameof(IsInProjectListView));
                NotifyPropertyChanged(nameof(IsInSessionListView));
            }
        }

        public bool IsInSessionListView
        {
            get { return !_isInProjectListView; }
        }

        /// <summary>
        /// A session is joined and its panel can be shown.
        /// </summary>
        public bool IsInSessionView
        {
            // Needs a signed-in user as well, so it is false whenever signed out, whatever Session
            // holds.
            get { return IsLoggedIn && _studio.SessionViewModel.Session != null; }
        }

        public bool IsLoadingSession
        {
            get { return _isLoadingSession; }
            private set { SetField(ref _isLoadingSession, value, nameof(IsLoadingSession)); }
        }

        /// <summary>
        /// The sign-in item's title: the signed-in user with the server, or the offer to sign in.
        /// </summary>
        public string TextSignIn
        {
            get
            {
                // Signed in, the title reads as the user's e-mail followed by the server in
                // brackets; a missing server name falls back to the sign-in text.
                return IsLoggedIn && !string.IsNullOrEmpty(_studio.ActiveServer)
                    ? _studio.StudioUser.Email + " (" + _studio.ActiveServer + ")"
                    : Mirilix.Core.Localization.Properties.Resources.StrStudioSignIn;
            }
        }

        public string ProjectsTitle
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrProjects; }
        }

        public string SessionsTitle
        {
            get { return Mirilix.Core.Localization.Properties.Resources.StrSessions; }
        }

        /// <summary>
        /// The servers to sign in to, from the server profiles; the one in use is marked.
        /// </summary>
        public ObservableCollection<ServerConfigViewModel> ServerConfigViewModels { get; private set; }

        /// <summary>
        /// The projects the navigator shows, filtered and sorted; null while signed out.
        /// </summary>
        public List<DockTabStudioItemProjectViewModel> ProjectList
        {
            // The setter announces every assignment, even of the same list.
            get { return _projectList; }
            private set { _projectList = value; NotifyPropertyChanged(nameof(ProjectList)); }
        }

        public List<DockTabStudioItemSessionViewModel> SessionList
        {
            get { return _sessionList; }
            private set { _sessionList = value; NotifyPropertyChanged(nameof(SessionList)); }
        }

        #endregion

        #region Filter and sort marks

        /// <summary>
        /// Each getter gives the check mark when its choice is the current one, else an empty
        /// string; ApplyProjects and ApplySessions announce their changes.
        /// </summary>
        public string ProjectFilterAllIcon { get { return Mark(_projectFilter == ListFilter.All); } }
        public string ProjectFilterMyIcon { get { return Mark(_projectFilter == ListFilter.My); } }
        public string ProjectFilterAttendedIcon { get { return Mark(_projectFilter == ListFilter.Attended); } }
        public string ProjectSortByDateIcon { get { return Mark(_projectSort == ListSort.Date); } }
        public string ProjectSortByNameIcon { get { return Mark(_projectSort == ListSort.Name); } }
        public string ProjectSortByIdIcon { get { return Mark(_projectSort == ListSort.Id); } }
        public string SessionFilterAllIcon { get { return Mark(_sessionFilter == ListFilter.All); } }
        public string SessionFilterMyIcon { get { return Mark(_sessionFilter == ListFilter.My); } }
        public string SessionFilterAttendedIcon { get { return Mark(_sessionFilter == ListFilter.Attended); } }
        public string SessionSortByDateIcon { get { return Mark(_sessionSort == ListSort.Date); } }
        public string SessionSortByNameIcon { get { return Mark(_sessionSort == ListSort.Name); } }
        public string SessionSortByIdIcon { get { return Mark(_sessionSort == ListSort.Id); } }

        #endregion

        #region Commands

        /// <summary>
        /// All commands are created once in the constructor and never replaced.
        /// </summary>
        public ICommand LoginCommand { get; private set; }
        public ICommand LogoutCommand { get; private set; }
        public ICommand ShowManageServersViewCommand { get; private set; }
        public ICommand SwitchServerCommand { get; private set; }
        public ICommand ToggleOnlineModeCommand { get; private set; }
        public ICommand ControlLoadedCommand { get; private set; }
        public ICommand ShowProjectListCommand { get; private set; }
        public ICommand ShowSessionListCommand { get; private set; }

        public ICommand FilterAllProjectsCommand { get; private set; }
        public ICommand FilterMyProjectsCommand { get; private set; }
        public ICommand FilterAttendedProjectsCommand { get; private set; }
        public ICommand SortProjectsByDateCommand { get; private set; }
        public ICommand SortProjectsByNameCommand { get; private set; }
        public ICommand SortProjectsByIdCommand { get; private set; }
        public ICommand FilterAllSessionsCommand { get; private set; }
        public ICommand FilterMySessionsCommand { get; private set; }
        public ICommand FilterAttendedSessionsCommand { get; private set; }
        public ICommand SortSessionsByDateCommand { get; private set; }
        public ICommand SortSessionsByNameCommand { get; private set; }
        public ICommand SortSessionsByIdCommand { get; private set; }

        public ICommand JoinProjectByIdCommand { get; private set; }
        public ICommand CreateNewProjectCommand { get; private set; }
        public ICommand JoinSessionByIdCommand { get; private set; }
        public ICommand NewSessionCommand { get; private set; }
        public ICommand ProjectItemOpenCommand { get; private set; }
        public ICommand SessionItemOpenCommand { get; private set; }
        public ICommand CopyProjectIdCommand { get; private set; }
        public ICommand CopySessionIdCommand { get; private set; }
        public ICommand CopySessionInviteCommand { get; private set; }
        public ICommand ForgetProjectCommand { get; private set; }
        public ICommand ForgetSessionCommand { get; private set; }
        public ICommand ManageNotificationsCommand { get; private set; }
        public ICommand DeleteProjectCommand { get; private set; }
        public ICommand FinishSessionCommand { get; private set; }

        #endregion

        #region Command work

        /// <summary>
        /// With no dialog service on the studio nothing happens.
        /// </summary>
        private void Login()
        {
            var dialogs = _studio.Dialogs;
            if (dialogs == null)
            {
                return;
            }
            // IsBusy is true only while PresentLoginDialog runs in this call; the callback
            // refreshes once the dialog reports back, and the state is refreshed again right after
            // the call returns.
            IsBusy = true;
            dialogs.PresentLoginDialog(_studio.CreateLoginDialogViewModel(), () =>
            {
                RefreshLoginState();
                return Task.CompletedTask;
            });
            IsBusy = false;
            RefreshLoginState();
        }

        private void Logout()
        {
            // The refresh afterwards empties the lists if the sign-out took effect.
            _studio.SignOut(true);
            RefreshLoginState();
        }

        private void ShowManageServers()
        {
            // The studio shows the manage-servers view; the server entries are rebuilt once its
            // command returns.
            _studio.ShowManageServersViewCommand.Execute(null);
            RefreshServers();
        }

        /// <summary>
        /// Signs out of the server in use and makes the given one the server to sign in to.
        /// </summary>
        private void SwitchServer(string pServerUrl)
        {
            if (string.IsNullOrEmpty(pServerUrl))
            {
                return;
            }
            // Picks the profile whose URL matches; an unknown URL leaves the active profile as it
            // was, and the studio's switch command still runs with that URL.
            _studio.ServerManager.Active = _studio.ServerManager.Servers.FirstOrDefault(s => s.ServerURL == pServerUrl) ?? _studio.ServerManager.Active;
            _studio.SwitchServerCommand.Execute(pServerUrl);
            RefreshServers();
            RefreshLoginState();
        }

        /// <summary>
        /// Online and offline are the signed-in user's modes; signed out there is nothing to toggle.
        /// </summary>
        private void ToggleOnlineMode()
        {
            if (!IsLoggedIn)
            {
                return;
            }
            IsOnline = !IsOnline;
        }

        /// <summary>
        /// Signed out, an action only opens the sign-in dialog and is not run afterwards; signed
        /// in, it runs the given command with no parameter, if one was given.
        /// </summary>
        private void RequireLogin(ICommand pThen = null)
        {
            if (!IsLoggedIn)
            {
                LoginCommand.Execute(null);
            }
            else if (pThen != null)
            {
                pThen.Execute(null);
            }
        }

        /// <summary>
        /// Tells the views the sign-in state again. A signed-out tab is offline and has no lists.
        /// </summary>
        private void RefreshLoginState()
        {
            // Signed out, the master lists are cleared as well, so nothing fetched for the last
            // user stays held.
            if (!IsLoggedIn)
            {
                IsOnline = false;
                _allProjects.Clear();
                _allSessions.Clear();
                ProjectList = null;
                SessionList = null;
            }
            else
            {
                // The held lists are shown at once; LoadLists is async void, so this method
                // returns before the server answers and the lists are replaced later.
                IsOnline = _studio.Online;
                ApplyProjects();
                ApplySessions();
                LoadLists();
            }
            // These properties have no setter of their own, so each refresh announces them here.
            NotifyPropertyChanged(nameof(IsLoggedIn));
            NotifyPropertyChanged(nameof(TextSignIn));
            NotifyPropertyChanged(nameof(IsInSessionView));
            NotifyPropertyChanged(nameof(IsInSessionListView));
        }

        /// <summary>
        /// Fetches the signed-in user's projects (his own and those he joined, each with the
        /// sessions held in it) and his sessions from the server. A user signed in offline has no
        /// connection and no lists; of fetches that overlap, the last one started is kept, and one
        /// the server refuses leaves the lists as they were.
        /// </summary>
        private async void LoadLists()
        {
            // Without a connection nothing is fetched, the counter is not advanced and
            // IsConnectionInProgress is left as it was.
            var connection = _studio.StudioUser.authenticatedConnection;
            if (connection == null)
            {
                return;
            }
            // Incremented before the first await, so a call made later always holds a larger
            // number.
            int load = ++_listLoads;
            IsConnectionInProgress = true;
            try
            {
                // The three requests run one after another; the projects keep the order of the two
                // replies only until ApplyProjects sorts them.
                var projects = (await connection.GetProjects(true)).Concat(await connection.GetProjects(false)).ToList();
                var sessions = await connection.GetSessions();
                // A fetch that is no longer the latest, or that ends after sign-out, drops its
                // results; the finally block below still runs.
                if (load != _listLoads || !IsLoggedIn)
                {
                    return;
                }
                // Sessions are built first, so that project rows can reuse them.
                _allSessions = sessions.Select(s => new DockTabStudioItemSessionViewModel(s.Id.Value, s.Name, ICON_SESSION, s.Archived)).ToList();
                _allProjects = projects.Select(p =>
                {
                    // p.Owner becomes OwnerEmail, which the My and Attended filters compare with
                    // the active profile's ServerEmail.
                    var project = new DockTabStudioItemProjectViewModel(p.Id.ProjectId, p.Name, ICON_PROJECT, p.Owner, p.Created);
                    // A session the user has is the same row in both lists.
                    project.ProjectSessions.AddRange(p.Sessions.Select(s => _allSessions.FirstOrDefault(a => a.Id == s.PublicID)
                                                                           ?? new DockTabStudioItemSessionViewModel(s.PublicID, s.Name, ICON_SESSION, s.Archived)));
                    return project;
                }).ToList();
            }
            catch (LegacyStudioException)
            {
                // A LegacyStudioException returns before the Apply calls, so the held lists stay
                // as they were; other exceptions are not caught here.
                return;
            }
            finally
            {
                // Only the latest fetch clears the flag, so an older fetch that ends first leaves
                // the spinner on for the newer one.
                if (load == _listLoads)
                {
                    IsConnectionInProgress = false;
                }
            }
            // Reached only by the latest fetch, when it succeeded while someone was still signed
            // in.
            ApplyProjects();
            ApplySessions();
        }

        /// <summary>
        /// Opens the project as Join Project by ID does, unless it is open already, and shows its
        /// dashboard; its row shows a spinner meanwhile.
        /// </summary>
        private async Task OpenProject(DockTabStudioItemProjectViewModel pProject)
        {
            pProject.IsInProgress = true;
            // ActiveProjects is keyed by project ID; a project already in it is not joined again.
            if (!_studio.ActiveProjects.ContainsKey(pProject.Id))
            {
                await _studio.RecentsViewModel.JoinProjectCommand.ExecuteAsync(ProjectInfo(pProject));
            }
            pProject.IsInProgress = false;
            StudioProjectViewModel project;
            // The dashboard opens only if the project is in ActiveProjects after the join; a join
            // that did not add it shows nothing.
            if (_studio.ActiveProjects.TryGetValue(pProject.Id, out project))
            {
                ViewOpenStudioProjectTab.ShowDashboard(project, false);
            }
        }

        /// <summary>
        /// Joins the session, unless the user is in it already, and shows it; true when the user
        /// is in it.
        /// </summary>
        private async Task<bool> OpenSession(DockTabStudioItemSessionViewModel pSession)
        {
            // With no session joined, Session?.ID is null and differs from the row's ID, so the
            // join runs.
            if (_studio.SessionViewModel.Session?.ID != pSession.Id)
            {
                await _studio.RecentsViewModel.JoinSessionCommand.ExecuteAsync(new StudioSessionInfo(new StudioItemId(pSession.Id), pSession.Name));
            }
            // Checked again after the join, because the join command reports no result; the
            // session it left joined is what counts.
            if (_studio.SessionViewModel.Session?.ID != pSession.Id)
            {
                return false;
            }
            // Switching to the session list is how the joined session gets shown.
            IsInProjectListView = false;
            return true;
        }

        private async Task DeleteProject(DockTabStudioItemProjectViewModel pProject)
        {
            await _studio.RecentsViewModel.DeleteProjectCommand.ExecuteAsync(ProjectInfo(pProject));
            // The refresh reloads the lists from the server whether or not the delete went
            // through.
            RefreshLoginState();
        }

        /// <summary>
        /// Finishes the session as its panel's Finish does, in the session, when the user's rights
        /// there allow it.
        /// </summary>
        private async Task FinishSession(DockTabStudioItemSessionViewModel pSession)
        {
            // OpenSession runs first, so finishing also joins the session and switches the view;
            // without FullControl the user stays joined and nothing is finished.
            if (await OpenSession(pSession) && (await _studio.SessionViewModel.Session.GetMyPermissions()).Contains(SessionPermissionType.FullControl))
            {
                _studio.SessionViewModel.FinishSessionCommand.Execute(null);
            }
        }

        private StudioProjectInfo ProjectInfo(DockTabStudioItemProjectViewModel pProject)
        {
            // The project ID is paired with the server in use at the time of the call.
            return new StudioProjectInfo(new StudioProjectId(new StudioEndpoint(_studio.ActiveServer), pProject.Id), pProject.Name);
        }

        private void RefreshServers()
        {
            // Rebuilt from scratch each time; an entry is marked active when it is the active
            // profile or when its URL equals the studio's active server.
            ServerConfigViewModels.Clear();
            foreach (ServerConfig server in _studio.ServerManager.Servers)
            {
                ServerConfigViewModels.Add(new ServerConfigViewModel(server.ServerURL, ICON_SERVER)
                {
                    IsActiveServer = server == _studio.ServerManager.Active || server.ServerURL == _studio.ActiveServer
                });
            }
        }

        private void ForgetProject(DockTabStudioItemProjectViewModel pProject)
        {
            // Removal is by reference and only from the held project list; the project's sessions
            // stay in the session list.
            if (pProject != null && _allProjects.Remove(pProject))
            {
                ApplyProjects();
            }
        }

        private void ForgetSession(DockTabStudioItemSessionViewModel pSession)
        {
            if (pSession == null)
            {
                return;
            }
            // The same session object can sit in the session list and under projects (see
            // LoadLists), so it is removed from every place; the lists are rebuilt only if it was
            // found in any of them.
            bool removed = _allSessions.Remove(pSession);
            foreach (var project in _allProjects)
            {
                removed |= project.ProjectSessions.Remove(pSession);
            }
            if (removed)
            {
                ApplyProjects();
                ApplySessions();
            }
        }

        private static string SessionInvite(DockTabStudioItemSessionViewModel pSession)
        {
            // Example: a session named Review with ID 42 gives "Review (42)".
            return pSession == null ? null : pSession.Name + " (" + pSession.Id + ")";
        }

        private static void CopyToPasteboard(string pText)
        {
            // Empty or null text leaves the pasteboard unchanged.
            if (string.IsNullOrEmpty(pText))
            {
                return;
            }
            // The pasteboard is cleared and then given the text as a plain string.
            NSPasteboard.GeneralPasteboard.ClearContents();
            NSPasteboard.GeneralPasteboard.SetStringForType(pText, NSPasteboard.NSStringType);
        }

        #endregion

        #region Filtering and sorting

        /// <summary>
        /// Each setter changes one choice and rebuilds only its own list; nothing is fetched.
        /// </summary>
        private void SetProjectFilter(ListFilter pFilter)
        {
            _projectFilter = pFilter;
            ApplyProjects();
        }

        private void SetSessionFilter(ListFilter pFilter)
        {
            _sessionFilter = pFilter;
            ApplySessions();
        }

        private void SetProjectSort(ListSort pSort)
        {
            _projectSort = pSort;
            ApplyProjects();
        }

        private void SetSessionSort(ListSort pSort)
        {
            _sessionSort = pSort;
            ApplySessions();
        }

        /// <summary>
        /// Builds the shown project list from all projects: newest first by date, else by name
        /// or ID in order. "My" keeps the projects the signed-in user owns, "Attended" the others.
        /// </summary>
        private void ApplyProjects()
        {
            // The marks are announced even when signed out, so the menus follow the choice before
            // any list exists.
            NotifyPropertyChanged(nameof(ProjectFilterAllIcon));
            NotifyPropertyChanged(nameof(ProjectFilterMyIcon));
            NotifyPropertyChanged(nameof(ProjectFilterAttendedIcon));
            NotifyPropertyChanged(nameof(ProjectSortByDateIcon));
            NotifyPropertyChanged(nameof(ProjectSortByNameIcon));
            NotifyPropertyChanged(nameof(ProjectSortByIdIcon));
            if (!IsLoggedIn)
            {
                return;
            }
            IEnumerable<DockTabStudioItemProjectViewModel> projects = _allProjects;
            // Ownership is judged by the e-mail of the active server profile; with no active
            // profile, user is null and "My" keeps only projects whose owner is null, while
            // "Attended" keeps the rest.
            string user = _studio.ServerManager.Active?.ServerEmail;
            if (_projectFilter == ListFilter.My)
            {
                projects = projects.Where(p => string.Equals(p.OwnerEmail, user, StringComparison.OrdinalIgnoreCase));
            }
            else if (_projectFilter == ListFilter.Attended)
            {
                projects = projects.Where(p => !string.Equals(p.OwnerEmail, user, StringComparison.OrdinalIgnoreCase));
            }
            switch (_projectSort)
            {
            case ListSort.Date:
                // Example: of projects created on two different days the newer comes first; equal
                // times keep their fetched order, as LINQ ordering is stable.
                projects = projects.OrderByDescending(p => p.CreationTime);
                break;
            case ListSort.Name:
                projects = projects.OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase);
                break;
            case ListSort.Id:
                // Ordinal compares character codes, so "B10" sorts before "a2".
                projects = projects.OrderBy(p => p.Id, StringComparer.Ordinal);
                break;
            }
            ProjectList = projects.ToList();
        }

        /// <summary>
        /// Builds the shown session list. Sessions carry no owner or date of their own here, so
        /// "My"/"Attended" and the date order keep the server's order.
        /// </summary>
        private void ApplySessions()
        {
            NotifyPropertyChanged(nameof(SessionFilterAllIcon));
            NotifyPropertyChanged(nameof(SessionFilterMyIcon));
            NotifyPropertyChanged(nameof(SessionFilterAttendedIcon));
            NotifyPropertyChanged(nameof(SessionSortByDateIcon));
            NotifyPropertyChanged(nameof(SessionSortByNameIcon));
            NotifyPropertyChanged(nameof(SessionSortByIdIcon));
            if (!IsLoggedIn)
            {
                return;
            }
            IEnumerable<DockTabStudioItemSessionViewModel> sessions = _allSessions;
            if (_sessionSort == ListSort.Name)
            {
                // Both orders are stable, so sessions with equal keys keep the server's order.
                sessions = sessions.OrderBy(s => s.Name, StringComparer.CurrentCultureIgnoreCase);
            }
            else if (_sessionSort == ListSort.Id)
            {
                sessions = sessions.OrderBy(s => s.Id, StringComparer.Ordinal);
            }
            SessionList = sessions.ToList();
        }

        /// <summary>
        /// An empty string shows no mark in the menu.
        /// </summary>
        private static string Mark(bool pChosen)
        {
            return pChosen ? ICON_CHECKED : string.Empty;
        }

        /// <summary>
        /// Announces only a real change, unlike ProjectList, SessionList and IsInProjectListView,
        /// which announce every assignment.
        /// </summary>
        private void SetField(ref bool pField, bool pValue, string pName)
        {
            if (pField != pValue)
            {
                pField = pValue;
                NotifyPropertyChanged(pName);
            }
        }

        #endregion

        /// <summary>
        /// Private to this class; the views reach the choices only through the commands and the
        /// mark properties.
        /// </summary>
        private enum ListFilter
        {
            All,
            My,
            Attended
        }

        private enum ListSort
        {
            Date,
            Name,
            Id
        }
    }
}
