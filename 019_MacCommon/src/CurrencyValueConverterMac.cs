/*
 * Exposes the shared currency value converter through the Xamarin.Forms IValueConverter interface.
 * Both explicit methods forward their arguments unchanged to the base class and return its result.
 */
using ValviDor.ViewModel.Core.MarkupColumns;
using System;
using Xamarin.Forms;

namespace Mac.Common
{
    public class CurrencyValueConverterMac : CurrencyValueConverter, IValueConverter
    {
        public CurrencyValueConverterMac() : base() { }

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Reachable only through an IValueConverter reference.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
