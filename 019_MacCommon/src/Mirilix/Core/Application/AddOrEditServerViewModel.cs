using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// State of the add-server and edit-server sheet. FinishCommand stores the profile from the
    /// values the sheet wrote back; ChangePasswordCommand opens the password change for it.
    /// </summary>
    public class AddOrEditServerViewModel : BaseViewModel
    {
        public AddOrEditServerViewModel(string pTitle)
        {
            Title = pTitle;
        }

        public string Title { get; private set; }

        public string ServerURL { get; set; }

        public string ServerEmail { get; set; }

        public string ServerPassword { get; set; }

        /// <summary>
        /// True when a password is stored for the profile.
        /// </summary>
        public bool HasPassword { get; set; }

        /// <summary>
        /// True while the profile's account is signed in; its account fields cannot change then.
        /// </summary>
        public bool AccountIsOnline { get; set; }

        /// <summary>
        /// True for the profile in use, whose address cannot change.
        /// </summary>
        public bool IsActive { get; set; }

        public ICommand FinishCommand { get; set; }

        public ICommand ChangePasswordCommand { get; set; }
    }
}
