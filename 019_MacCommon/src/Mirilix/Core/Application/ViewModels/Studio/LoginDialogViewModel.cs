using System.Windows.Input;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// State of the Studio sign-in dialog. The commands are given by the Studio client that shows
    /// the dialog; signing in goes through LoginCommandAsync with the typed password.
    /// </summary>
    public class LoginDialogViewModel : AStudioDialogViewModel
    {
        string _username;
        string _password;
        string _serverURL;
        bool _rememberPassword;
        bool _isBusy;

        public LoginDialogViewModel(ServerList pServerList)
        {
            ServerList = pServerList;
            _serverURL = pServerList.Active != null ? pServerList.Active.ServerURL : null;
        }

        public ServerList ServerList { get; private set; }

        /// <summary>
        /// True when the server signs users in through a web (OpenID) page instead of the
        /// user-name and password fields.
        /// </summary>
        public bool UseOpenID { get; set; }

        public bool FocusUsername { get; set; }

        public string Username
        {
            get { return _username; }
            set { SetValue(ref _username, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetValue(ref _password, value); }
        }

        public string ServerURL
        {
            get { return _serverURL; }
            set { SetValue(ref _serverURL, value); }
        }

        public bool RememberPassword
        {
            get { return _rememberPassword; }
            set { SetValue(ref _rememberPassword, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetValue(ref _isBusy, value); }
        }

        public IAsyncCommand LoginCommandAsync { get; set; }

        public ICommand RequestLostPasswordCommand { get; set; }

        public ICommand PresentCreateAccountDialogCommand { get; set; }
    }
}
