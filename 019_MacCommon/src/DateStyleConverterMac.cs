/*
 * Makes the shared date style converter usable as a Xamarin.Forms IValueConverter. Both explicit
 * members hand every argument straight to the base class's Convert and ConvertBack and return what
 * it returns.
 */
using ValviDor.ViewModel.Core.MarkupColumns;
using System;
using Xamarin.Forms;

namespace Mac.Common
{
    public class DateStyleConverterMac : DateStyleConverter, IValueConverter
    {
        public DateStyleConverterMac() : base() { }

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
