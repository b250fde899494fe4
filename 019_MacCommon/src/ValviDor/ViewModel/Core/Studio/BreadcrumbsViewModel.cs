using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The path from the project's top folder to the folder the explorer shows.
    /// </summary>
    public class BreadcrumbsViewModel : BaseViewModel
    {
        private IList<IBreadcrumbViewModel> _items = new List<IBreadcrumbViewModel>();

        public IList<IBreadcrumbViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value ?? new List<IBreadcrumbViewModel>();
                NotifyPropertyChanged(nameof(Items));
            }
        }
    }
}
