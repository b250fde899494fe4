using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// One row of an autocomplete dropdown: the text shown (and inserted when chosen), or a header
    /// that groups the rows below it and cannot be chosen.
    /// </summary>
    public interface IAutoCompleteDropdownItem
    {
        string DisplayValue { get; }

        bool IsHeader { get; }
    }
}
