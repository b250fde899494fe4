/*
 * Flips a boolean binding value in both directions, so a flag can drive its opposite. A null or
 * non-bool value makes the cast throw.
 */
using System;

namespace Mac.Common.UI.View.Studio
{
    public class InverseBoolConverter : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !((bool)value);
        }
    }
}
