using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// State of the change-password sheet. OkCommand runs with the current password once the new
    /// one and its repeat are set, and sets SuccessfullyChangedPassword when the server took it.
    /// </summary>
    public class ChangePasswordViewModel : BaseViewModel
    {
        public ChangePasswordViewModel(string pServerURL, string pServerEmail)
        {
            ServerURL = pServerURL;
            ServerEmail = pServerEmail;
        }

        public string ServerURL { get; private set; }

        public string ServerEmail { get; private set; }

        public string NewPassword { get; set; }

        public string VerifyPassword { get; set; }

        public bool SuccessfullyChangedPassword { get; set; }

        public IAsyncCommand OkCommand { get; set; }
    }
}
