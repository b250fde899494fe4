/*
 * Turns a line-ending scale factor into a percent string for display and parses such strings back.
 * A scale of zero stands for the localized "auto" value in both directions. The two static helpers
 * carry the logic and can also be called without a binding.
 */
using System;
using CoreLocBind = Mirilix.Core.Localization.CoreLocBind;
using Xamarin.Forms;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters
{
    public class LineEndingScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "NULL!";
            }

            // Unboxing means the value must be a boxed float; a boxed double or any other type
            // throws an InvalidCastException.
            return ConvertScaleToString((float)value);
        }

        public static string ConvertScaleToString(double scaleDoubleValue)
        { 
            // Zero means automatic scaling, so it shows as the localized auto word instead of
            // "0%".
            if(scaleDoubleValue.Equals(0))
            {
                return CoreLocBind.Strings.StrAuto;
            }

            // The factor becomes a percentage, so 1.5 gives "150%" and 0.25 gives "25%".
            return string.Format("{0}%", scaleDoubleValue * 100);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value == null)
            {
                // A null string maps to NaN, not to zero, because zero already means auto.
                return float.NaN;
            }

            return ConvertStringToScale((string)value);
        }

        public static float ConvertStringToScale(string scaleValue)
        {
            // This is the reverse of the zero case, so the auto word parses to 0.
            if(string.Equals(scaleValue, CoreLocBind.Strings.StrAuto))
            {
                return 0;
            }

            scaleValue = scaleValue.Replace("%", string.Empty);
            // For example, "150%" becomes "150" and then 1.5. float.Parse uses the current culture
            // and throws on text it cannot read.
            return float.Parse(scaleValue) / 100;
        }
    }
}
