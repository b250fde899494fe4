using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The options page of one custom column type in the add/modify dialog. The type dropdown
    /// shows each page by its ToString, the column type's name.
    /// </summary>
    public interface ICustomColumnViewModel : IViewModel
    {
    }
}
