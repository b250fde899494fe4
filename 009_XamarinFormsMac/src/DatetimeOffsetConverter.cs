/*
 * Converts DateTimeOffset values to text and back for bindings, using the DateTimeFormat given to
 * the constructor. A null format makes both directions use the current culture.
 */
using System;
using System.Globalization;

namespace Xamarin.Forms.Mac
{
	public class DateTimeOffsetConverter : IValueConverter
    {
		public System.Globalization.DateTimeFormatInfo DateTimeFormat;
        public DateTimeOffsetConverter(DateTimeFormatInfo pDateTimeFormat = null)
        {
			DateTimeFormat = pDateTimeFormat;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
			// Unboxing throws when the value is null or not a DateTimeOffset.
			var dateTimeValue = (DateTimeOffset)value;
            return dateTimeValue.ToString(DateTimeFormat);
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
			DateTimeOffset dateTimeValue;
            // When parsing fails, Binding.DoNothing is returned so the source keeps its value.
            if (!DateTimeOffset.TryParse((string)value, DateTimeFormat, DateTimeStyles.None, out dateTimeValue))
                return Binding.DoNothing;
            return dateTimeValue;
        }
    }
}
