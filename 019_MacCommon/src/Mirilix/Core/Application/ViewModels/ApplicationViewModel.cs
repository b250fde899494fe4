using Mirilix.Core.Application.ViewModel;

namespace Mirilix.Core.Application.ViewModels
{
    /// <summary>
    /// A view model that does long work: while IsBusy the views show a spinner and refuse input.
    /// </summary>
    public class ApplicationViewModel : BaseViewModel
    {
        bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    NotifyPropertyChanged("IsBusy");
                }
            }
        }
    }
}
