using System;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The options page of one custom column type in the add/modify dialog. The type dropdown
    /// shows each page by its ToString, the column type's name.
    /// </summary>
    public interface ICustomColumnViewModel : IViewModel
    {
    }
}
