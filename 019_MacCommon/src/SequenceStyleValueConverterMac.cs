/*
 * Exposes the shared sequence style converter through the Xamarin.Forms IValueConverter interface.
 * Both explicit members pass their arguments unchanged to the inherited Convert and ConvertBack
 * methods.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using ValviDor.ViewModel.Core;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
	public class SequenceStyleValueConverterMac : SequenceStyleValueConverter, IValueConverter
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
