/*
 * Turns a bound value into a boolean by running the predicate given at construction; the binding
 * is one-way, since converting back throws.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace Mac.Common.Converters
{
	public class ViewHiddenConverter<T> : IValueConverter
	{
		private readonly Predicate<T> _hiddenCondition;

		public ViewHiddenConverter(Predicate<T> pHiddenCondition)
		{
			this._hiddenCondition = pHiddenCondition;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The cast throws when the value has another type, or is null while T is a value type.
			return this._hiddenCondition((T)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
