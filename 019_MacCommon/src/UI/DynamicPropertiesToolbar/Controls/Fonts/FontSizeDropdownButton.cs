using System;
using AppKit;
using ElriLio.UIControls;
using Foundation;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts {
    /// <summary>
    /// The Dropdown Button to allow changing of font size. It is constrained to only real numbers
    /// though this could be changed by performating error checking.
    /// </summary>
    public class FontSizeDropdownButton : ABBStyledDropdownButton<string> {
        public FontSizeDropdownButton() : base(new BBStyledDropdownCell()) {
            CreateFormatter();
        }
        
        /// <summary>
        /// Create the formatter which constrains this FontSizeDropdownButton to only have
        /// digits in it's string. This works well with aligning it with the original Windows
        /// version of Revu.
        /// </summary>
        private void CreateFormatter() {
            // A decimal number formatter keeps the dropdown's text to numbers only.
            var formatter = new NSNumberFormatter {
                NumberStyle = NSNumberFormatterStyle.Decimal
            };
            Formatter = formatter;
        }

        /// <summary>
        /// This is null if Formatter has since been replaced with something other than a number
        /// formatter.
        /// </summary>
        public NSNumberFormatter NumberFormatter => Formatter as NSNumberFormatter;

        /// <summary>
        /// Create the menu item for each of the font sizes this control has.
        /// </summary>
        /// <param name="pItem">The font size corresponding to the menu item</param>
        /// <returns></returns>
        protected override NSMenuItem CreateMenuItem(string pItem) {
            return new NSMenuItem { Title = pItem };
        }
    }
}
