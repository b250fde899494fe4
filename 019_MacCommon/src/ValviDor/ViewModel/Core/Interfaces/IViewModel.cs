using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// A view model that the dialog service can show: the service looks up the view controller
    /// registered for its type.
    /// </summary>
    public interface IViewModel
    {
    }
}
