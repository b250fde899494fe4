using System.ComponentModel;
using System.Runtime.CompilerServices;
using ValviDor.ViewModel.Core;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Base of the Studio dialogs that take the offline PIN as four one-digit fields; each dialog
    /// names the fields as its view binds them.
    /// </summary>
    public abstract class OfflinePinViewModel : WindowViewModel
    {
        protected string _pinDigit1;
        protected string _pinDigit2;
        protected string _pinDigit3;
        protected string _pinDigit4;

        /// <summary>
        /// The command manager of the dialog's commands: each change of a field has them check
        /// again whether they can run.
        /// </summary>
        protected readonly CommandRequery _requery = new CommandRequery();

        protected OfflinePinViewModel()
        {
            PropertyChanged += (sender, e) => _requery.Raise();
        }

        /// <summary>
        /// The four digits as one PIN, or null when a field is empty or holds anything but one
        /// digit.
        /// </summary>
        protected string JoinedPin
        {
            get
            {
                string[] digits = { _pinDigit1, _pinDigit2, _pinDigit3, _pinDigit4 };
                foreach (string digit in digits)
                {
                    if (digit == null || digit.Length != 1 || digit[0] < '0' || digit[0] > '9')
                    {
                        return null;
                    }
                }
                return string.Concat(digits);
            }
        }
    }
}
