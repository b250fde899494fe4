/*
 * Formats a nullable float or decimal through the NSNumberFormatter it was given, and parses text
 * back into a float or decimal.
 */
using Foundation;
using Xamarin.Forms;
using System;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters
{
    public class NullableDecimalAndFloatConverter : IValueConverter
    {
        private readonly NSNumberFormatter _formatter;

        public NullableDecimalAndFloatConverter(NSNumberFormatter pFormatter)
        {
            _formatter = pFormatter;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The pattern matches only a boxed float, so a boxed double fails this test and falls
            // through to the decimal check.
            var nullableFloat = value as float?;

            if (nullableFloat != null)
            {
                return _formatter.StringFor(new NSNumber(nullableFloat.Value));
            }

            // Try converting from a nullable decimal

            var nullableDecimal = value as decimal?;
            if (nullableDecimal != null)
            {
                // A decimal is wrapped as an NSDecimalNumber, so formatting keeps decimal
                // precision.
                return _formatter.StringFor(new NSDecimalNumber((NSDecimal)nullableDecimal.Value));
            }

            // Null or an unsupported type shows as an empty field.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var inputString = (string)value;

            if (string.IsNullOrEmpty(inputString))
            {
                // Empty input clears the bound value instead of parsing to zero.
                return null;
            }

            if (targetType == typeof(float) || targetType == typeof(float?))
            {
                var number = _formatter.NumberFromString(inputString);

                // Null when the formatter cannot parse the text.
                return number?.FloatValue;
            }

            var floatValue = _formatter.NumberFromString(inputString)?.FloatValue;
            // Any other target type gets a decimal, but the parse goes through float, so only
            // float precision survives. For example, "0.1" comes back as the float nearest 0.1
            // converted to decimal.
            return floatValue.HasValue ? (decimal?)floatValue : null;
        }
    }
}
