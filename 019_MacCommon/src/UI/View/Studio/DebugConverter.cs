/*
 * Value converter that hands back the incoming value unchanged in both directions, so a binding
 * passes through it with no conversion at all.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mac.Common.UI.View.Studio
{
    public class DebugConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
