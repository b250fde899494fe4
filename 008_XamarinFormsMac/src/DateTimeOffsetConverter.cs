using System;
using System.Globalization;

namespace Xamarin.Forms.Mac
{


	/// <summary>
	/// Converts <see cref="DateTimeOffset" /> values between a source and target representation using
	/// the format provided via the constructor.
	/// </summary>
	/// <remarks>
	/// This class converts between a <see cref="DateTimeOffset"/> value and its strings 
	/// representation using a format provided by the constructor.
	/// </remarks>
	public class DateTimeOffsetConverter : IValueConverter
	{
		/// <summary>
		/// Provides converter that allows specifying a different format string for null dates (if any).
		/// </summary>
		/// <param name="pDateTimeFormat">Format to use when converting a <see cref="DateTimeOffset"/> value to <see cref="String" />.</param>
		/// <param name="pNullDateTimeRepresentation">Representation to use when the DateTimeOffset value is null.</param>
		public DateTimeOffsetConverter(string pNullDateTimeRepresentation = "",
			                           string pFormatString = null, 
									   DateTimeFormatInfo pDateTimeFormat = null)
		{
			DateTimeFormat = pDateTimeFormat;
			FormatString = pFormatString;
			// A null representation is replaced by an empty string, so Convert never returns null
			// for non-date values.
			NullDateTimeRepresentation = pNullDateTimeRepresentation ?? string.Empty;
		}

		/// <summary>
		/// Represention to be used when using a nil DateTimeOffset value. Normally the parent container
		/// picks the default representation, by specifying this it is possible to override what string will be displayed.
		/// For example if the binding represents a date when the item was completed, and it is `nil` because the item is not
		/// completed, the representation can be `"Not completed"`.
		/// </summary>
		public string NullDateTimeRepresentation { get; }

		/// <summary>
		/// The <see cref="String"/> format to use when converting a <see cref="DateTimeOffset"/> to the string representation.
		/// The defer to the <see cref="DateTime.ToString(string)"/> method for determinin the output.
		/// </summary>
		public string FormatString { get; }

		/// <summary>
		/// The format to use when displaying the date.
		/// </summary>
		public DateTimeFormatInfo DateTimeFormat;

		/// <summary>
		/// Convert a value.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is DateTimeOffset)
			{
				// Without a format string the general format of DateTimeFormat is used; a null
				// format info falls back to the current culture.
				if (FormatString == null)
					return ((DateTimeOffset)value).ToString(DateTimeFormat);
				return ((DateTimeOffset)value).ToString(FormatString, DateTimeFormat);
			}

			// Any value that is not a DateTimeOffset, including null, yields the null
			// representation.
			return NullDateTimeRepresentation;
		}

		/// <summary>
		/// Convert back a value.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			DateTimeOffset dateTime;

			// The null representation yields null; other unparseable text leaves the source as it
			// is; a non-string value throws on the cast.
			if (!DateTimeOffset.TryParse((string)value, DateTimeFormat, DateTimeStyles.None, out dateTime))
				return (string)value == NullDateTimeRepresentation ? null : Binding.DoNothing;
			return dateTime;
		}
	}
}
