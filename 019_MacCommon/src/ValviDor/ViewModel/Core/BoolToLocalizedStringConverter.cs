using System;
using System.Globalization;
using Mirilix.Core.Localization;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Converts a yes/no value to the localized "Yes" or "No" text, and that text back to the
    /// value (null for any other text).
    /// </summary>
    public class BoolToLocalizedStringConverter
    {
        #region Public methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool ? ((bool)value ? CoreLocBind.Strings.StrYes : CoreLocBind.Strings.StrNo) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value as string == CoreLocBind.Strings.StrYes)
            {
                return true;
            }
            if (value as string == CoreLocBind.Strings.StrNo)
            {
                return false;
            }
            return null;
        }
        #endregion
    }
}
