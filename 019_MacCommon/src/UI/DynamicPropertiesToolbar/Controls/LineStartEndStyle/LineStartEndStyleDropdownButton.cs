using AppKit;
using Mirilix.Core.Graphics;
using static Mirilix.Core.Localization.CoreLocBind;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using Mirilix.PDF.Annotations;
using ValviDor.Model.Core.Enums;
using ValviDor.ViewModel.Core;
using Mirilix.Tabs.Properties;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Geometry;
using CoreGraphics;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle;
using Microsoft.Experimental.IO;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Mac.Common.Dock.Properties;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.LineStartEndStyle {
    /// <summary>
    /// Specialized Dropdown Button to work with Appearances such that it shows the icon properly
    /// and the width grabs the width of the largest icon in the menu
    /// </summary>
    public class LineStartEndStyleDropdownButton : ABBStyledDropdownButton<LineStartEndStyleDropdownListItem> {
        public LineStartEndStyleDropdownButton() : base(new LineStyleDropdownButtonCell()) {
            ImagePosition = NSCellImagePosition.ImageOnly;
        }
        
        //for red color mode light on light didn't look good so here is the solution
        //it is not standard theming to call this every time we use this method
        //but there is no easy way to handle theming otherwise so we are using more of a callback 
        private bool UseDarkImages() {
            // Dark images are used when the theme is not dark, giving dark icons on a light
            // background.
            return !DefaultColors.Singleton.IsDark;
        }

        protected override void HandleColorChanged(object sender, EventArgs e) {
            base.HandleColorChanged(sender, e);
            // Items are rebuilt on a theme change so their images match the new colors; with no
            // items source there is nothing to rebuild.
            if (this.ItemsSource != null) {
                ReloadItems(true);
            }
        }
        protected override NSMenuItem CreateMenuItem(LineStartEndStyleDropdownListItem pItem) {
            // An item with no image still gets a menu entry with just its title.
            NSImage image = ((BBImageMac)pItem.Image)?.ToNSImage();
            NSMenuItem menuItem = new NSMenuItem();
            menuItem.Title = pItem.Title;
            if (image != null) {
                menuItem.Image = image;
            }
            return menuItem;
        }

        public override CGSize IntrinsicContentSize
        {
            get
            {
                // With no items the default size is used, because Max over an empty sequence would
                // throw.
                return Items().Length == 0 
                    ? base.IntrinsicContentSize 
                    : new CGSize(GetMaxWidthOfStyleImages() + 20, base.IntrinsicContentSize.Height);
            }
        }
        
        private double GetMaxWidthOfStyleImages() {
            // Items without an image count as zero width.
            return Items().Select(item => item.Image?.Size.Width ?? 0).Max();
        }
    }

    /// <summary>
    /// The DataSource for the LineStart/End Style dropdown allows for building the items of
    /// the data source and converting from the LineEnding style chosen to a string
    /// </summary>
    public class LineStartEndStyleDropdownDataSource : Mirilix.Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier,IValueConverter {
        private readonly IAppearanceUtility _appearanceUtility;
        private readonly bool _isLineStart;

        /// <summary>
        /// Creates a new LineStartEndStyleDropdownDatasource which should be set as the itemsSource of
        /// the button control for the LineStart and LineEnd style
        /// </summary>
        /// <param name="pAppearanceUtility">The AppearanceUtility to use</param>
        /// <param name="pIsStart">was this created for the start or end LineEnding</param>
        public LineStartEndStyleDropdownDataSource(IAppearanceUtility pAppearanceUtility, bool pIsStart) {
            _appearanceUtility = pAppearanceUtility;
            _isLineStart = pIsStart;
            LoadLineEndingStyles();
        }

        public List<LineStartEndStyleDropdownListItem> LineEndingStyles { get; private set; }

        private void LoadLineEndingStyles() {
            LineEndingStyles = new List<LineStartEndStyleDropdownListItem>();
            // The flag chooses between the start and end style lists, so one class serves both
            // dropdowns.
            IEnumerable<LineStartEndStyleDropdownListItem> items = _appearanceUtility.GetLineStartEnd(_isLineStart ? AnnotationPropertyEnu.AP_LINE_STARTSTYLE : AnnotationPropertyEnu.AP_LINE_ENDSTYLE).Items.Cast<LineStartEndStyleDropdownListItem>();
            LineEndingStyles = items.ToList();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null) {
                return null;
            }

            // The bound value must be a LineEndEnum; a style with no matching item gives null.
            var lineStyle = (LineEndEnum)value;
            return LineEndingStyles.FirstOrDefault(dropdownListItem => dropdownListItem.Style == lineStyle);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null) {
                return null;
            }

            // ConvertBack returns the style of the chosen item, the reverse of Convert.
            var listItem = (LineStartEndStyleDropdownListItem) value;
            return listItem.Style;
        }
    }
}
