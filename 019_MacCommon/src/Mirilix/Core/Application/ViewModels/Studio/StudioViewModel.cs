using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Root of the Studio state. Its session view model exists from the start, so the application
    /// can attach to it before any session is joined.
    /// </summary>
    public partial class StudioViewModel : ApplicationViewModel
    {
        string _activeServer;

        public StudioViewModel(IStudioDescriptor pDescriptor)
        {
            Descriptor = pDescriptor;
            SessionViewModel = new StudioSessionViewModel(pDescriptor?.DialogService);
            SwitchServerCommand = new AsyncCommand(SwitchServer, this);
        }

        /// <summary>
        /// What the application gives the Studio client: its dialogs, documents and servers.
        /// </summary>
        public IStudioDescriptor Descriptor { get; private set; }

        /// <summary>
        /// The application's Studio dialogs, or null when it gave none.
        /// </summary>
        internal global::Mac.Common.StudioDialogService Dialogs
        {
            get { return Descriptor?.DialogService as global::Mac.Common.StudioDialogService; }
        }

        public StudioSessionViewModel SessionViewModel { get; private set; }

        /// <summary>
        /// The open project; null while no project is open.
        /// </summary>
        public StudioProjectViewModel ProjectViewModel { get; set; }

        /// <summary>
        /// The projects the user has open, by their project ID.
        /// </summary>
        public Dictionary<string, StudioProjectViewModel> ActiveProjects { get; } = new Dictionary<string, StudioProjectViewModel>();

        /// <summary>
        /// The view model of each project opened in this run: a project joined again (signed in again, say) keeps its view
        /// model, and so its dashboard tab.
        /// </summary>
        readonly Dictionary<StudioProject, StudioProjectViewModel> _projects = new Dictionary<StudioProject, StudioProjectViewModel>();

        /// <summary>
        /// The signed-in user; null while signed out.
        /// </summary>
        public StudioUser StudioUser { get; set; }

        public bool IsLoggedIn
        {
            get { return StudioUser != null; }
        }

        /// <summary>
        /// Takes the host name of the server to use. The user is signed out of the server in use
        /// and its project is closed; signing in again happens on the new server.
        /// </summary>
        public IAsyncCommand SwitchServerCommand { get; private set; }

        Task SwitchServer(object pServer)
        {
            SignOut();
            SetActive(pServer as string);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the project for the signed-in user over the user's connection (the client's
        /// JoinProjectFunction behaviour comes here), and shows it. False when no user is signed
        /// in, the user's connection cannot reach the project's server, or the server refuses
        /// (its refusal is shown).
        /// </summary>
        public async Task<bool> JoinStudioProject(StudioProjectId pProjectId, StudioUser pStudioUser)
        {
            if (pStudioUser == null || pStudioUser.authenticatedConnection == null || pProjectId == null)
            {
                return false;
            }
            var connection = pStudioUser.authenticatedConnection;
            connection.ProjectCacheRootPathProvider = new global::Mac.Common.Application.StudioProjectCacheRootPathProvider();
            try
            {
                if (!await connection.OpenProject(pProjectId))
                {
                    return false;
                }
            }
            catch (LegacyStudioException ex)
            {
                await Dialogs.PresentMessage(ex.Message);
                return false;
            }
            OnMain(() =>
            {
                StudioProjectViewModel project;
                if (!_projects.TryGetValue(connection.Project, out project))
                {
                    project = _projects[connection.Project] = new StudioProjectViewModel(this, connection.Project);
                    new StudioFileManager(this, project, connection.Project);
                }
                else
                {
                    // its root as the server lists it now, as a first join shows it
                    project.FileTree.RootNode.UpdateContents();
                }
                ProjectViewModel = project;
                ActiveProjects[connection.Project.Id.ProjectId] = project;
                CurrentViewModel = project;
            });
            return true;
        }

        /// <summary>
        /// Makes sure a user is signed in before Studio work goes on: without one the sign-in
        /// dialog is offered. Callers check IsLoggedIn afterwards.
        /// </summary>
        public Task LoginCheckCredentials()
        {
            if (!IsLoggedIn)
            {
                Connect();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs the work once a user is signed in; without one it is not run.
        /// </summary>
        public async void LoginCheckCredentials(Func<Task> pOnLoggedIn)
        {
            await LoginCheckCredentials();
            if (IsLoggedIn && pOnLoggedIn != null)
            {
                await pOnLoggedIn();
            }
        }

        /// <summary>
        /// Opens a Studio project file that the recents list keeps as "studio://" followed by its
        /// path in the project, in the project open for the signed-in user. Without a signed-in
        /// user, an open project or its file manager, or when opening fails, pOnFailed runs (the
        /// recents list then reports the link as broken).
        /// </summary>
        public async void OpenProjectFile(string pStudioPath, Action pOnFailed)
        {
            const string prefix = "studio://";
            if (IsLoggedIn && ProjectViewModel != null && ProjectViewModel.StudioFileManager != null
                && pStudioPath != null && pStudioPath.StartsWith(prefix))
            {
                try
                {
                    await ProjectViewModel.OpenProjectHyperlink(pStudioPath.Substring(prefix.Length));
                    return;
                }
                catch (Exception)
                {
                }
            }
            pOnFailed?.Invoke();
        }

        /// <summary>
        /// The host name of the server in use; links to another host offer to switch to it.
        /// </summary>
        public string ActiveServer
        {
            get
            {
                return _activeServer;
            }
            private set
            {
                _activeServer = value;
                NotifyPropertyChanged("ActiveServer");
            }
        }

        /// <summary>
        /// Makes the given server the one in use, without signing in to it.
        /// </summary>
        public void SetActive(string pServer)
        {
            ActiveServer = pServer;
        }

        /// <summary>
        /// Signs the user out of the server in use and closes its project, as quitting does. The
        /// argument says whether the sign-out is announced to the user; nothing is shown here.
        /// </summary>
        public void SignOut(bool? pAnnounce = null)
        {
            StudioUser?.authenticatedConnection?.SignOut();
            Descriptor?.StudioBehaviors?.OpenIDAuthenticator?.SignOut();
            StudioUser = null;
            ProjectViewModel = null;
            ActiveProjects.Clear();
        }
    }
}
