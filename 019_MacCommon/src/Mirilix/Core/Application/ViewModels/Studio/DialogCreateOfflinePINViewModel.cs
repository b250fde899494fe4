using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Asks whether to set up a four-digit PIN for working offline. Setting it up (OK) needs all
    /// four digits; skipping (Cancel) is possible only when the PIN is not required.
    /// </summary>
    public class DialogCreateOfflinePINViewModel : OfflinePinViewModel
    {
        public DialogCreateOfflinePINViewModel(bool pRequirePIN)
        {
            RequirePIN = pRequirePIN;

            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK), pArgs => PIN != null, _requery);
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel), pArgs => !RequirePIN, _requery);
        }

        public bool RequirePIN { get; private set; }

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

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
    }
}
