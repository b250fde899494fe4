using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The recents lists the home panel shows (the user's own and attended projects and sessions,
    /// and the finished sessions), and the joining, creating and deleting the panel offers. The
    /// Studio client sets the lists from the server; each change is announced by the list's name.
    /// </summary>
    public partial class StudioRecentsViewModel
    {
        readonly StudioViewModel _studio;
        bool _isActive;
        IEnumerable<StudioProjectInfo> _myProjectList = new List<StudioProjectInfo>();
        IEnumerable<StudioProjectInfo> _attendedProjectList = new List<StudioProjectInfo>();
        IEnumerable<StudioSessionInfo> _mySessionList = new List<StudioSessionInfo>();
        IEnumerable<StudioSessionInfo> _attendedSessionList = new List<StudioSessionInfo>();
        IEnumerable<StudioSessionInfo> _inactiveSessionList = new List<StudioSessionInfo>();

        public StudioRecentsViewModel(StudioViewModel pStudio) : this()
        {
            _studio = pStudio;
            JoinProjectCommand = new AsyncCommand(o => JoinProject(o as StudioProjectInfo), o => IsLoggedIn && o is StudioProjectInfo, this);
            JoinSessionCommand = new AsyncCommand(o => _studio.JoinSession((o as StudioSessionInfo)?.Id?.Value), o => IsLoggedIn && o is StudioSessionInfo, this);
            DeleteProjectCommand = new AsyncCommand(o => DeleteProject(o as StudioProjectInfo), o => IsLoggedIn && o is StudioProjectInfo p && _myProjectList.Contains(p), this);
            JoinByIDCommand = new RelayCommand(o => Dialogs?.PresentJoinByIDDialog(_studio.CreateJoinByIDViewModel()), o => IsLoggedIn, this);
            JoinProjectByIDCommand = new RelayCommand(o => Dialogs?.PresentJoinByIDDialog(CreateJoinProjectByIDViewModel()), o => IsLoggedIn, this);
            CreateSessionCommand = new RelayCommand(o => Dialogs?.PresentCreateSessionDialog(_studio.CreateCreateSessionViewModel()), o => IsLoggedIn, this);
            CreateProjectCommand = new RelayCommand(o => Dialogs?.PresentCreateProjectDialog(CreateProject), o => IsLoggedIn, this);
        }

        /// <summary>
        /// True while the panel shows the recents; the outline keeps its expanded groups when it
        /// stops.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    NotifyPropertyChanged("IsActive");
                }
            }
        }

        public IEnumerable<StudioProjectInfo> MyProjectList
        {
            get { return _myProjectList; }
            set { _myProjectList = value ?? new List<StudioProjectInfo>(); NotifyPropertyChanged("MyProjectList"); }
        }

        public IEnumerable<StudioProjectInfo> AttendedProjectList
        {
            get { return _attendedProjectList; }
            set { _attendedProjectList = value ?? new List<StudioProjectInfo>(); NotifyPropertyChanged("AttendedProjectList"); }
        }

        public IEnumerable<StudioSessionInfo> MySessionList
        {
            get { return _mySessionList; }
            set { _mySessionList = value ?? new List<StudioSessionInfo>(); NotifyPropertyChanged("MySessionList"); }
        }

        public IEnumerable<StudioSessionInfo> AttendedSessionList
        {
            get { return _attendedSessionList; }
            set { _attendedSessionList = value ?? new List<StudioSessionInfo>(); NotifyPropertyChanged("AttendedSessionList"); }
        }

        /// <summary>
        /// Finished (archived) sessions.
        /// </summary>
        public IEnumerable<StudioSessionInfo> InactiveSessionList
        {
            get { return _inactiveSessionList; }
            set { _inactiveSessionList = value ?? new List<StudioSessionInfo>(); NotifyPropertyChanged("InactiveSessionList"); }
        }

        /// <summary>
        /// Opens the project for the signed-in user.
        /// </summary>
        public IAsyncCommand JoinProjectCommand { get; private set; }

        /// <summary>
        /// Joins the StudioSessionInfo's session for the signed-in user.
        /// </summary>
        public IAsyncCommand JoinSessionCommand { get; private set; }

        /// <summary>
        /// Only the user's own projects may be deleted.
        /// </summary>
        public IAsyncCommand DeleteProjectCommand { get; private set; }

        public ICommand JoinByIDCommand { get; private set; }

        /// <summary>
        /// Joins a project by the Studio id typed in (the Studio tab's Join Project by ID).
        /// </summary>
        public ICommand JoinProjectByIDCommand { get; private set; }

        public ICommand CreateSessionCommand { get; private set; }

        public ICommand CreateProjectCommand { get; private set; }

        /// <summary>
        /// The session in any of the session lists with this public id; null when none has it.
        /// </summary>
        public StudioSessionInfo GetSession(string pPublicId)
        {
            return _mySessionList.Concat(_attendedSessionList).Concat(_inactiveSessionList)
                .FirstOrDefault(s => s.Id != null && s.Id.Value == pPublicId);
        }

        bool IsLoggedIn
        {
            get { return _studio != null && _studio.IsLoggedIn; }
        }

        global::Mac.Common.StudioDialogService Dialogs
        {
            get { return _studio?.Dialogs; }
        }

        async Task JoinProject(StudioProjectInfo pProject)
        {
            if (pProject != null)
            {
                await _studio.JoinStudioProject(pProject.Id, _studio.StudioUser);
            }
        }

        /// <summary>
        /// The join-by-ID dialog's state: its command opens the project with the id typed in, on
        /// the server in use.
        /// </summary>
        JoinByIDViewModel CreateJoinProjectByIDViewModel()
        {
            var join = new JoinByIDViewModel();
            join.JoinByIDCommand = new AsyncCommand(o => _studio.JoinStudioProject(
                new StudioProjectId(new StudioEndpoint(_studio.ActiveServer), (join.StudioID ?? string.Empty).Trim()), _studio.StudioUser), this);
            return join;
        }

        /// <summary>
        /// Creates a project with the name given, owned by the signed-in user, and opens it; a
        /// refusal is shown.
        /// </summary>
        async void CreateProject(string pName)
        {
            var user = _studio.StudioUser;
            StudioProjectId id;
            try
            {
                id = await user.authenticatedConnection.CreateProject(pName);
            }
            catch (LegacyStudioException ex)
            {
                await Dialogs.PresentMessage(ex.Message);
                return;
            }
            await _studio.JoinStudioProject(id, user);
        }

        /// <summary>
        /// Deletes the project on the server, and it leaves the user's recents; a refusal is
        /// shown.
        /// </summary>
        async Task DeleteProject(StudioProjectInfo pProject)
        {
            try
            {
                await _studio.StudioUser.authenticatedConnection.DeleteProject(pProject.Id);
            }
            catch (LegacyStudioException ex)
            {
                await Dialogs.PresentMessage(ex.Message);
                return;
            }
            MyProjectList = _myProjectList.Where(p => p != pProject).ToList();
        }
    }
}
