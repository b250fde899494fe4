using ValviDor.ViewModel.Core;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Tabs.Properties;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Fonts {
    /// <summary>
    /// Create the FontPicker DataSource to be used with the BBFontPickerDropdown
    /// </summary>
    public class FontPickerDataSource {
        private readonly IAppearanceUtility _appearanceUtility;

        public FontPickerDataSource(IAppearanceUtility pAppearanceUtility) {
            _appearanceUtility = pAppearanceUtility;
            LoadFonts();
        }

        /// <summary>
        /// The list of all possible Fonts
        /// </summary>
        public List<FontDropdownListItem> Fonts { get; private set; }

        /// <summary>
        /// Load List Items into the data source
        /// </summary>
        private void LoadFonts() {
            // Every item from GetFonts must be a FontDropdownListItem, or Cast throws when the
            // list is built.
            Fonts = _appearanceUtility.GetFonts().Items.Cast<FontDropdownListItem>().ToList();
        }
    }
}
