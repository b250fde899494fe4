using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// State of the create-account dialog. CreateAccountCommand gets the typed passwords in a
    /// PasswordValidator; PresentLoginDialogCommand goes back to signing in.
    /// </summary>
    public class CreateAccountViewModel : AStudioDialogViewModel
    {
        string _username;
        bool _isBusy;

        public string Username
        {
            get { return _username; }
            set { SetValue(ref _username, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetValue(ref _isBusy, value); }
        }

        public bool RememberPassword { get; set; }

        /// <summary>
        /// The name the user goes by in the sessions the account joins.
        /// </summary>
        public string DefaultNameForSession { get; set; }

        public ICommand CreateAccountCommand { get; set; }

        public ICommand PresentLoginDialogCommand { get; set; }
    }
}
