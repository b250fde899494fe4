using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mac.Common.Converters
{
    /// <summary>
    /// Xamarin.Mac implementation of Mobile's BoolToValue converter
    /// </summary>
    /// <typeparam name="T">The type of the value to be converted into.</typeparam>
    public class BoolToValueConverter<T> : IValueConverter
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pTrue">The value to return if the bound bool value is true.</param>
        /// <param name="pFalse">The value to return if the bound bool value is false.</param>
        public BoolToValueConverter(T pTrue = default(T), T pFalse = default(T))
        {
            // Both default to default(T), so omitting an argument makes that branch return null or
            // zero.
            True = pTrue;
            False = pFalse;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The value to return if the bound bool value is true.
        /// </summary>
        public T True { get; }

        /// <summary>
        /// The value to return if the bound bool value is false.
        /// </summary>
        public T False { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Throws if value is null or not a bool, since the cast unboxes directly.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool) value)  ? True : False;
        }

        /// <summary>
        /// One-way only; a two-way binding that writes back will throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
