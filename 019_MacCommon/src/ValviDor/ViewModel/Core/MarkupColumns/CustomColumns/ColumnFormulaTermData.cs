using System;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// A term a formula can use (a column, a function), or a header above a group of terms in the
    /// formula's autocomplete dropdown.
    /// </summary>
    public class ColumnFormulaTermData : IAutoCompleteDropdownItem
    {
        #region Instancing methods
        public ColumnFormulaTermData(string pDisplayValue, bool pIsHeader = false)
        {
            DisplayValue = pDisplayValue;
            IsHeader = pIsHeader;
        }
        #endregion

        #region Properties
        public string DisplayValue { get; private set; }

        public bool IsHeader { get; private set; }
        #endregion
    }
}
