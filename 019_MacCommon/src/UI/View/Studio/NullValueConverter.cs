/*
 * A binding converter that puts a fixed NullValue in place of null sources and passes other values
 * through. ConvertBack returns its input unchanged, so the substitute is never mapped back to
 * null.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace Mac.Common.UI.View.Studio
{
    public class NullValueConverter : IValueConverter
    {
        public NullValueConverter(object nullValue) {
            NullValue = nullValue;
        }

        public object NullValue { get; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value ?? NullValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }
    }
}
