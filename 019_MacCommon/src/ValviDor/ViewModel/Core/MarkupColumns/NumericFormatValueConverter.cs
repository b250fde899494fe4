using System;
using ValviDor.Model.Core.CustomColumns;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The dropdown title of a number format, and back.
    /// </summary>
    public class NumericFormatValueConverter : EnumUIStringConverter<ACustomColumnNumeric.NumberFormat>
    {
        protected override string ToUIString(ACustomColumnNumeric.NumberFormat pValue)
        {
            return pValue.ToUIString();
        }
    }
}
