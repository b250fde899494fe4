using System;
using System.Globalization;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Converts a value of an enumeration to the text a dropdown shows for it, and a dropdown's
    /// title back to the value that shows it (null when no value does).
    /// </summary>
    public abstract class EnumUIStringConverter<TEnum> where TEnum : struct, Enum
    {
        #region Public methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TEnum ? ToUIString((TEnum)value) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (TEnum eValue in Enum.GetValues(typeof(TEnum)))
            {
                if (ToUIString(eValue) == value as string)
                {
                    return eValue;
                }
            }
            return null;
        }
        #endregion

        #region Protected methods
        protected abstract string ToUIString(TEnum pValue);
        #endregion
    }
}
