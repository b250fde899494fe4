/*
 * Scales a 0–1 fraction to a percentage and back, so 0.25 shows as 25 and 25 binds back as 0.25.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace Mac.Common.Converters
{
	/// <summary>
	/// Converts a double ranging 0 to 1 into a percentage (0 to 100)
	/// </summary>
	public class DoubleToPercentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing the text form accepts any value that prints as a number under the current
            // culture; null or non-numeric text throws.
            return double.Parse(value.ToString()) * 100;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.Parse(value.ToString()) / 100;
        }
    }
}
