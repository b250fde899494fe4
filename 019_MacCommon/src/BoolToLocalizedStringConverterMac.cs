/*
 * Exposes the shared bool-to-localized-string converter through the Xamarin.Forms IValueConverter
 * interface. Both explicit members pass their arguments unchanged to the inherited Convert and
 * ConvertBack.
 */
using System;
using System.Globalization;
using ValviDor.ViewModel.Core;
using Xamarin.Forms;

namespace Mac.Common
{
	public class BoolToLocalizedStringConverterMac : BoolToLocalizedStringConverter, IValueConverter
	{
		object IValueConverter.Convert(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, targetType, parameter, culture);
		}

		object IValueConverter.ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertBack(value, targetType, parameter, culture);
		}
	}
}
