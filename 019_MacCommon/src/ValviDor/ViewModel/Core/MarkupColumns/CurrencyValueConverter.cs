using System;
using ValviDor.Model.Core.CustomColumns;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The dropdown title of a currency symbol, and back.
    /// </summary>
    public class CurrencyValueConverter : EnumUIStringConverter<ACustomColumnNumeric.Currency>
    {
        protected override string ToUIString(ACustomColumnNumeric.Currency pValue)
        {
            return pValue.ToUIString();
        }
    }
}
