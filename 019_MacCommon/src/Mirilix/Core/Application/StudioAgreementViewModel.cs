using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The Studio agreement step: AcceptedCommand records the acceptance and runs the callback it
    /// is given.
    /// </summary>
    public class StudioAgreementViewModel : BaseViewModel
    {
        public ICommand AcceptedCommand { get; set; }
    }
}
