using System;
using ValviDor.Model.Core.CustomColumns;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The texts the custom column dropdowns show for their values: no translations of them ship
    /// with the program, so each shows its own name.
    /// </summary>
    public static class CustomColumnEnumExtensions
    {
        public static string ToUIString(this CustomColumnCheckmark.CheckmarkValue pValue)
        {
            return pValue.ToString();
        }

        public static string ToUIString(this CustomColumnDate.DefaultStyle pValue)
        {
            return pValue.ToString();
        }

        public static string ToUIString(this ACustomColumnNumeric.NumberFormat pValue)
        {
            return pValue.ToString();
        }

        public static string ToUIString(this ACustomColumnNumeric.Currency pValue)
        {
            return pValue.ToString();
        }
    }
}
