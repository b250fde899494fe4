using System;
using System.Globalization;
using Mac.Common.Dock.Properties;
using Xamarin.Forms;

namespace UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle
{
    /// <summary>
    /// Converts the fill color property based which line style is selected for 
    /// either the start or end ending.
    /// </summary>
    public class LineEndingFillColorVisibilityConverter : IValueConverter
    {
        #region //Private Members
        /// <summary>
        /// Convert ignores its bound value and reads the current selection of both dropdowns, so
        /// the result only refreshes when the binding itself re-evaluates.
        /// </summary>
        private readonly Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle.LineStartEndStyleDropdownButton _startDropdown;
        private readonly Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle.LineStartEndStyleDropdownButton _endDropdown;
        #endregion //Private Members
        #region //ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="LineEndingFillColorVisibilityConverter"/> class.
        /// </summary>
        /// <param name="pStartStyleDropdown">Start style dropdown.</param>
        /// <param name="pEndStyleDropdown">End style dropdown.</param>
        public LineEndingFillColorVisibilityConverter(Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle.LineStartEndStyleDropdownButton pStartStyleDropdown,
            Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle.LineStartEndStyleDropdownButton pEndStyleDropdown)
        {
            // Either dropdown may be null; a null dropdown or a null selection counts as having no
            // fill.
            _startDropdown = pStartStyleDropdown;
            _endDropdown = pEndStyleDropdown;
        }
        #endregion //ctor
        #region //IValueConverter Members
        /// <summary>
        /// Converts the visibility of the fill property based on the style selected in 
        /// the start and end dropdowns.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Return false if either of the dropdowns selected object has fill set to true.
            return !((_startDropdown?.SelectedObject?.HasFill ?? false) || (_endDropdown?.SelectedObject?.HasFill ?? false));
        }
        /// <summary>
        /// Converts the fill color back (not implemented).
        /// </summary>
        /// <returns>The back.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
        #endregion //IValueConverter Members
    }
}
