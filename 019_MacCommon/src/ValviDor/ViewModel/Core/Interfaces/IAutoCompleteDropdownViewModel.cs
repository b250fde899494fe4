using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// An autocomplete dropdown whose items are filled in as texts.
    /// </summary>
    public interface IAutoCompleteDropdownViewModel
    {
        void Clear();

        void AddDropdownItem(string pText);
    }
}
