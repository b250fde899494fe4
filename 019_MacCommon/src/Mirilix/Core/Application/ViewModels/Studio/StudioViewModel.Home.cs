using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// What the Studio panel shows: the recents (home), the session or the project, or nothing
    /// while signed out; and the sign-in, sign-out and online state its tool strip drives.
    /// </summary>
    public partial class StudioViewModel
    {
        object _currentViewModel;
        StudioRecentsViewModel _recentsViewModel;
        bool _online = true;
        bool _watchingActiveServer;
        Action<ServerConfig> _onActiveUpdate;
        IAsyncCommand _showHomeViewCommand;
        IAsyncCommand _showSessionViewCommand;
        IAsyncCommand _showProjectViewCommand;
        IAsyncCommand _connectCommand;
        ICommand _logoutCommand;
        ICommand _switchUserCommand;
        ICommand _goOnlineCommand;
        ICommand _goOfflineCommand;

        /// <summary>
        /// Raised with the server profile in use when another server is made active.
        /// </summary>
        public event Action<ServerConfig> OnActiveUpdate
        {
            add
            {
                if (!_watchingActiveServer)
                {
                    _watchingActiveServer = true;
                    PropertyChanged += HandleActiveServerChanged;
                }
                _onActiveUpdate += value;
            }
            remove { _onActiveUpdate -= value; }
        }

        /// <summary>
        /// Raised with the server list when the user has managed it.
        /// </summary>
        public event Action<ServerList> OnServerListUpdate;

        public StudioRecentsViewModel RecentsViewModel
        {
            get { return _recentsViewModel ?? (_recentsViewModel = new StudioRecentsViewModel(this)); }
        }

        /// <summary>
        /// The view model the panel shows: RecentsViewModel, SessionViewModel, ProjectViewModel, or
        /// null while signed out.
        /// </summary>
        public object CurrentViewModel
        {
            get { return _currentViewModel; }
            private set
            {
                if (_currentViewModel != value)
                {
                    _currentViewModel = value;
                    RecentsViewModel.IsActive = value == RecentsViewModel;
                    NotifyPropertyChanged("CurrentViewModel");
                }
            }
        }

        /// <summary>
        /// Whether the signed-in user works online; offline work uses what is kept locally.
        /// </summary>
        public bool Online
        {
            get { return _online; }
            private set
            {
                if (_online != value)
                {
                    _online = value;
                    NotifyPropertyChanged("Online");
                }
            }
        }

        public IAsyncCommand ShowHomeViewCommand
        {
            get
            {
                return _showHomeViewCommand ?? (_showHomeViewCommand = new AsyncCommand(
                    o => Show(RecentsViewModel), o => IsLoggedIn, this));
            }
        }

        /// <summary>
        /// Shows the session; only while one is joined.
        /// </summary>
        public IAsyncCommand ShowSessionViewCommand
        {
            get
            {
                return _showSessionViewCommand ?? (_showSessionViewCommand = new AsyncCommand(
                    o => Show(SessionViewModel), o => IsLoggedIn && SessionViewModel != null && SessionViewModel.Session != null, this));
            }
        }

        /// <summary>
        /// Shows the project; only while one is open.
        /// </summary>
        public IAsyncCommand ShowProjectViewCommand
        {
            get
            {
                return _showProjectViewCommand ?? (_showProjectViewCommand = new AsyncCommand(
                    o => Show(ProjectViewModel), o => IsLoggedIn && ProjectViewModel != null, this));
            }
        }

        /// <summary>
        /// Opens the sign-in dialog through the application's Studio dialogs; once a user is
        /// signed in the panel shows the recents.
        /// </summary>
        public IAsyncCommand ConnectCommand
        {
            get
            {
                return _connectCommand ?? (_connectCommand = new AsyncCommand(o => { Connect(); return Task.CompletedTask; }, this));
            }
        }

        public ICommand LogoutCommand
        {
            get
            {
                return _logoutCommand ?? (_logoutCommand = new RelayCommand(o => Logout(), o => IsLoggedIn, this));
            }
        }

        /// <summary>
        /// Signs the user out and offers the sign-in dialog for another user.
        /// </summary>
        public ICommand SwitchUserCommand
        {
            get
            {
                return _switchUserCommand ?? (_switchUserCommand = new RelayCommand(o =>
                {
                    Logout();
                    Connect();
                }, o => IsLoggedIn, this));
            }
        }

        public ICommand GoOnlineCommand
        {
            get
            {
                return _goOnlineCommand ?? (_goOnlineCommand = new RelayCommand(o => Online = true, o => IsLoggedIn && !Online, this));
            }
        }

        public ICommand GoOfflineCommand
        {
            get
            {
                return _goOfflineCommand ?? (_goOfflineCommand = new RelayCommand(o => Online = false, o => IsLoggedIn && Online, this));
            }
        }

        Task Show(object pViewModel)
        {
            CurrentViewModel = pViewModel;
            return Task.CompletedTask;
        }

        void Connect()
        {
            var dialogs = Dialogs;
            if (dialogs == null)
            {
                return;
            }
            IsBusy = true;
            try
            {
                dialogs.PresentLoginDialog(CreateLoginDialogViewModel(), () =>
                {
                    if (IsLoggedIn)
                    {
                        Online = true;
                        CurrentViewModel = RecentsViewModel;
                    }
                    return Task.CompletedTask;
                });
            }
            finally
            {
                IsBusy = false;
            }
        }

        void Logout()
        {
            SignOut(true);
            CurrentViewModel = null;
        }

        void HandleActiveServerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ActiveServer")
            {
                return;
            }
            var list = ServerManager;
            var active = FindOrAddActiveServer(list);
            list.Active = active;
            // Switching servers signs the user out, so the panel goes back to signed out.
            if (!IsLoggedIn)
            {
                CurrentViewModel = null;
            }
            _onActiveUpdate?.Invoke(active);
        }
    }
}
