/*
 * Produces a bool that is the logical AND of the predicates given at construction, re-evaluated on
 * every conversion.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters
{
    public class MultiBooleanAndConverter : IValueConverter
    {
        private readonly Func<bool>[] _predicates;

        public MultiBooleanAndConverter(params Func<bool>[] pFuncs)
        {
            _predicates = pFuncs;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is ignored, and only the predicates decide. All stops at the first
            // false, and an empty predicate list yields true.
            return _predicates.All(pred => pred());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
