using System;
using ValviDor.Model.Core.CustomColumns;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The dropdown title of a date column's default style, and back.
    /// </summary>
    public class DateStyleConverter : EnumUIStringConverter<CustomColumnDate.DefaultStyle>
    {
        protected override string ToUIString(CustomColumnDate.DefaultStyle pValue)
        {
            return pValue.ToUIString();
        }
    }
}
