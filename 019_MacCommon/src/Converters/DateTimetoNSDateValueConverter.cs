/*
 * Converts between .NET DateTime and Foundation NSDate in both directions, returning local time
 * each way; a null or wrongly typed value throws at the cast.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace Mac.Common.Converters
{
	public class DateTimetoNSDateValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Foundation.NSDate)((DateTime)value).ToLocalTime();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DateTime)(Foundation.NSDate)value).ToLocalTime();
        }
    }
}
