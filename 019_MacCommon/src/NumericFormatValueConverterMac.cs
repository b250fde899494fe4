/*
 * Wraps the shared numeric format converter for Xamarin.Forms bindings. The explicit
 * IValueConverter Convert and ConvertBack forward all four arguments to the base class and return
 * its result.
 */
using System;
using System.Text;
using Xamarin.Forms;
using ValviDor.ViewModel.Core.MarkupColumns;

namespace Mac.Common
{
    public class NumericFormatValueConverterMac : NumericFormatValueConverter, IValueConverter
    {
        public NumericFormatValueConverterMac() : base() { }

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
