using System;
using System.Globalization;
using AppKit;

namespace Xamarin.Forms.Mac {
	/// <summary>
	///  Extension for get the value converted.
	/// </summary>
	public class GenericValueConverter : IValueConverter {
		private Func<object, object> _convert;
		private Func<object, object> _back;

		/// <summary>
		/// Event Handler for Converting a value.
		/// </summary>
		/// <param name="pValueToDisplay">Convert Event.</param>
		/// <param name="pValueToModel">Convert Back Event.</param>
		public GenericValueConverter(Func<object, object> pValueToDisplay, Func<object, object> pValueToModel = null) {
			_convert = pValueToDisplay;
			_back = pValueToModel;
		}

		/// <summary>
		/// Convert a value.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Calls the delegate directly; a null delegate throws on use.
			return _convert(value);
		}

		/// <summary>
		/// Convert back a value.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// With no back delegate given, converting back throws.
			return _back(value);
		}
	}

	/// <summary>
	///  Extension for Bool/NSCellStateValue converting.
	/// </summary>
	public class CheckBoxConverter : IValueConverter {

		/// <summary>
		/// Convert a value.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// A non-bool or null value throws on the cast.
			var boolValue = (bool)value;

			return boolValue ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		/// <summary>
		/// Convert back a value.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			var boolValue = (NSCellStateValue)value;

			// Mixed and Off both map to false.
			return boolValue == NSCellStateValue.On ? true : false;
		}
	}

	/// <summary>
	///  Extension for Negation Bool.
	/// </summary>
	public class BoolNegationConverter : IValueConverter {

		/// <summary>
		/// Convert a value.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Non-bool input throws; the conversion is its own inverse.
			var boolValue = (bool)value;

			return !boolValue;
		}

		/// <summary>
		/// Convert back a value.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			var boolValue = (bool)value;

			return !boolValue;
		}
	}
}
