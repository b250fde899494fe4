using System;
using ValviDor.Model.Core.CustomColumns;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The dropdown title of a checkmark column's default value, and back.
    /// </summary>
    public class CheckmarkDefaultValuesValueConverter : EnumUIStringConverter<CustomColumnCheckmark.CheckmarkValue>
    {
        protected override string ToUIString(CustomColumnCheckmark.CheckmarkValue pValue)
        {
            return pValue.ToUIString();
        }
    }
}
