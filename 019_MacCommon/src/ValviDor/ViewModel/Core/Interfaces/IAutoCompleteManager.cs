using System;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// Keeps the texts entered so far under a key (a category of field) and fills an autocomplete
    /// dropdown with the texts of a key.
    /// </summary>
    public interface IAutoCompleteManager
    {
        void Add(string pKey, string pText);

        void Clear();

        void PopulateAutoCompleteDropdown(IAutoCompleteDropdownViewModel pAutoCompleteDropdown, string pKey);
    }
}
