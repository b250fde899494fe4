using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Setting up offline access to Studio: the user picks a four-digit PIN. Setting it up (OK)
    /// needs all four digits; skipping (Cancel) is offered only when the PIN is not required.
    /// </summary>
    public class OfflineAccessViewModel : OfflinePinViewModel
    {
        public OfflineAccessViewModel(bool pRequirePin)
        {
            RequirePin = pRequirePin;

            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK), pArgs => Pin != null, _requery);
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel), pArgs => !RequirePin, _requery);
        }

        public bool RequirePin { get; private set; }

        public string PinSetupLabelText => Resources.StrPINInstructions;

        public string PinLabelText => Resources.StrPINColon;

        public string OkButtonTitle => Resources.StrSetUpPIN;

        public string CancelButtonTitle => Resources.StrSkipForNow;

        public string PinDigit1
        {
            get { return _pinDigit1; }
            set { SetValue(ref _pinDigit1, value); }
        }

        public string PinDigit2
        {
            get { return _pinDigit2; }
            set { SetValue(ref _pinDigit2, value); }
        }

        public string PinDigit3
        {
            get { return _pinDigit3; }
            set { SetValue(ref _pinDigit3, value); }
        }

        public string PinDigit4
        {
            get { return _pinDigit4; }
            set { SetValue(ref _pinDigit4, value); }
        }

        /// <summary>
        /// The PIN the four fields spell, or null while one of them is not a single digit.
        /// </summary>
        public string Pin
        {
            get { return JoinedPin; }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
    }
}
