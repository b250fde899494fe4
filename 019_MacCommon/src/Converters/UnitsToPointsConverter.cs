/*
 * A Xamarin.Forms value converter that delegates to an injected IAppUnitConverter. Convert turns a
 * points value into units, and ConvertBack turns units back into points. In both directions the
 * incoming value must be a boxed float; any other boxed type makes the unboxing cast throw.
 */
using System;
using System.Globalization;
using ValviDor.Model.Core.Interfaces;

namespace Mac.Common.Converters
{
    /// <summary>
    /// Converts Units to Points and vice versa
    /// </summary>
    public class UnitsToPointsConverter : Xamarin.Forms.IValueConverter
    {
        /// <summary>
        /// UnitConverter Instance
        /// </summary>
        private IAppUnitConverter _unitConverter;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public UnitsToPointsConverter(IAppUnitConverter pUnitConverter)
        {
            _unitConverter = pUnitConverter;
        }

        ///<inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _unitConverter.ConvertPointsToUnits((float)value);
        }

        ///<inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _unitConverter.ConvertUnitsToPoints((float)value);
        }
    }
}
