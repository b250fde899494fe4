using Xamarin.Forms;
using AppKit;
using System;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters
{
    /// <summary>
    /// This takes in a Nullable Bool (used by the ViewModel to represent the states of different bools for a flyout)
    /// and converts that in a predefined way to a NSCellState which is used to show on/off/mixed states for an NSCell
    /// </summary>
    public class NullableBoolCellStateConverter : IValueConverter
    {
        /// <summary>
        /// False and null both map to Off, so the mixed state is never produced.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var nullableBool = value as bool?;
            if(nullableBool != null)
            {
                return nullableBool.Value ? NSCellStateValue.On : NSCellStateValue.Off;
            }
            else
            {
                return NSCellStateValue.Off;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both Off and Mixed convert back to false.
            return (NSCellStateValue)value == NSCellStateValue.On;
        }
    }
}
