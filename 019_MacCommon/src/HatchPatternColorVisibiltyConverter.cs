/*
 * Value converter that ignores its input and reports whether the hatch colour should be hidden,
 * based on the dropdown button given at construction. The result is true when nothing is selected
 * or the selected item's name equals the shared None pattern's name. Converting back is not
 * supported.
 */
using System;
using ElriLio.UIControls;
using Xamarin.Forms;

namespace Mac.Common
{
    public class HatchPatternColorVisibiltyConverter : IValueConverter
    {
        private readonly HatchPatternDropdownButton _hatchButton;

        public HatchPatternColorVisibiltyConverter(HatchPatternDropdownButton pHatchButton)
        {
            _hatchButton = pHatchButton;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ColorHidden();
        }

        public bool ColorHidden()
        {
            if (_hatchButton.SelectedObject == null)
            {
                return true;
            }
            var key = _hatchButton.SelectedObject.Name;

            return key == HatchSetManager.NoneHatchPattern.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
