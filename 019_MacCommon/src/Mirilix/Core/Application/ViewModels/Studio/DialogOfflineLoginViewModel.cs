using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Signing in to Studio while offline: the user's e-mail and, when the account requires it,
    /// the four digits of the offline PIN. OK is possible once the e-mail is given and, if a PIN is
    /// required, each of the four fields holds one digit.
    /// </summary>
    public class DialogOfflineLoginViewModel : OfflinePinViewModel
    {
        private string _userEmail;

        public DialogOfflineLoginViewModel(string pUserEmail, bool pRequiresOfflinePIN)
        {
            _userEmail = pUserEmail;
            RequiresOfflinePIN = pRequiresOfflinePIN;

            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK), pArgs => CanLogin, _requery);
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }

        public bool RequiresOfflinePIN { get; private set; }

        public string UserEmail
        {
            get { return _userEmail; }
            set { SetValue(ref _userEmail, value); }
        }

        public string PINDigit1
        {
            get { return _pinDigit1; }
            set { SetValue(ref _pinDigit1, value); }
        }

        public string PINDigit2
        {
            get { return _pinDigit2; }
            set { SetValue(ref _pinDigit2, value); }
        }

        public string PINDigit3
        {
            get { return _pinDigit3; }
            set { SetValue(ref _pinDigit3, value); }
        }

        public string PINDigit4
        {
            get { return _pinDigit4; }
            set { SetValue(ref _pinDigit4, value); }
        }

        /// <summary>
        /// The PIN the four fields spell, or null while one of them is not a single digit.
        /// </summary>
        public string PIN
        {
            get { return JoinedPin; }
        }

        public bool CanLogin
        {
            get { return !string.IsNullOrWhiteSpace(_userEmail) && (!RequiresOfflinePIN || PIN != null); }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
    }
}
