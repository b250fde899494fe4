/*
 * Adapts the shared checkmark default values converter to the Xamarin.Forms IValueConverter
 * interface. Both explicit members pass every argument unchanged to the base class's Convert and
 * ConvertBack.
 */
using ValviDor.ViewModel.Core.MarkupColumns;
using System;
using Xamarin.Forms;

namespace Mac.Common
{
    public class CheckmarkDefaultValuesValueConverterMac : CheckmarkDefaultValuesValueConverter, IValueConverter
    {
        public CheckmarkDefaultValuesValueConverterMac()
            : base() { }

        /// <summary>
        /// Because the implementation is explicit, callers reach it only through an IValueConverter
        /// reference.
        /// </summary>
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
